/*
 * Holds public fields for a level's name, number, descriptor and progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentLevelIndicator
{
    public string currentLevelName;
    public int currentLevelNumber;
    public string currentLevelDescriptor;
    public float currentLevelProgress;
}
