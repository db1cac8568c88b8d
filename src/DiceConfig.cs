/*
 * Holds a dice's display name, set on its GameObject in the inspector.
 */
using UnityEngine;

public class DiceConfig : MonoBehaviour {

	public string diceNAme;
}
