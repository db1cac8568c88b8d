/*
 * Serializable pair of a level number and its minimum XP value.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelUpgradeIndex
{
    public int levelNumber;
    public int minXP;
}
