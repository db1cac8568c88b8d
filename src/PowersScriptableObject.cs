/*
 * Holds the list of power definitions, each with display data, unlock rules and a list of upgrade
 * levels whose numbers the power scripts read. Power and PowerUpgrade are serializable data
 * holders with constructor defaults.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowersScriptableObject : ScriptableObject {
	
	public List<Power> powers = new List<Power>();
	
	/// <summary>
	/// A bool list kept next to powers. Nothing here keeps its length in step with powers.
	/// </summary>
	public List<bool> powersFoldOutState = new List<bool>();
	
	public List<bool> upgradeFoldOutState = new List<bool>();
	
}

[System.Serializable]
public class Power{
	
	public PowerType type;
	public string powerName;
	public string powerDesc;
	public Sprite icon;
	public Color powerColor;
	public List<PowerUpgrade> powerUpgrades;
	
	public int unlockedAtLevel;
	public bool locked;
	public int coinsToUnlock;
	
	public Power( PowerType type){
		this.type = type;
		
		// A new power starts with one upgrade level: turnCounter 1, value 1, gems 1.
		powerUpgrades = new List<PowerUpgrade>{ new PowerUpgrade(1,1,1) };
		
		// Defaults are unlocked from level 1 at no coin cost.
		unlockedAtLevel = 1;
		locked = false;
		coinsToUnlock = 0;
		
		
	}
	
}

[System.Serializable]
public class PowerUpgrade{
	
	public string upDesc;
	public int turnCounter;
	/// <summary>
	/// The jump powers use value and extraValue as the bounds of their draw.
	/// </summary>
	public int value;
	public int extraValue;
	public int gems;
	public string detailedDescription;
		
	public PowerUpgrade( int turnCounter, int value, int gems  ){
			
			this.turnCounter = turnCounter;
			this.value = value;
			// With the default extraValue of 0 and value 1, the jump powers call
			// SNLRandom.Range(1, 1).
			extraValue = 0;
			this.gems = gems;
			
		}
	}
