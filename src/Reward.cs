/*
 * Serializable prize entry. rewardIndex is hidden in the inspector and is set from the prize's
 * position in its list.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Reward
{
    public RewardType rewardType;
    public WheelOfFortuneContentTypes contentType;
    public RarityLevel rarityLevel;
    public int numberOfRewards;
    public Image rewardImage;
    public string description;
    [HideInInspector]
    public int rewardIndex;
}
