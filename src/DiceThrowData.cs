/// <summary>
/// The state of a die at the moment it is thrown, sent to the other players as JSON so their
/// copy of the die flies the same way.
/// </summary>
[System.Serializable]
public class DiceThrowData
{
    public CustomVector dPos;
    public CustomVector dAngle;
    public CustomVector dVelocity;
    public CustomVector dTorque;
}
