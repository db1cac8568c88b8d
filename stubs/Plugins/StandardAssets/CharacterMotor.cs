// Stand-in for Unity's Standard Assets CharacterMotor: a component that keeps its movement settings; it moves nothing.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public CharacterMotorMovement movement = new CharacterMotorMovement();
}

/// <summary>The motor's movement settings, kept as set.</summary>
[System.Serializable]
public class CharacterMotorMovement
{
    public float gravity = 10f;
}
