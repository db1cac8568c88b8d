/*
 * Holds one dice number in a public field and has no behaviour.
 */
using UnityEngine;

public class IndividualDice : MonoBehaviour 
{
    public int currentDiceNumber;
}
