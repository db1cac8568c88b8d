/*
 * Serializable pair of a level name and an integer minLevel value.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelDescription
{
    public string levelName;
    public int minLevel;
}
