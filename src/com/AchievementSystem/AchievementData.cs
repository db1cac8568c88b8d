/*
 * Separates design-time configuration, held in the AchievementData asset, from runtime progress,
 * held in AchievementsStates, which AchievementManager serializes to JSON. The asset lists
 * properties, achievements, groups and settings, and propertyMap links each property id to the
 * achievement ids to re-check when that property changes. PropertyValue entries and the lock
 * states in AchievementsStates are matched to the asset by id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.AchievementSystem
{

    public class AchievementData : ScriptableObject
    {
        public List<Property> properties = new List<Property>();
        public List<Achievement> achievements = new List<Achievement>();
        /// <summary>
        /// Read by AchievementManager's lookup, which uses only the first entry with a given
        /// property id.
        /// </summary>
        public List<PropertyMap> propertyMap = new List<PropertyMap>();
        public List<AchievementGroup> achievementGroups = new List<AchievementGroup>();
        public SystemSettings systemSettings = new SystemSettings();
    }

    [System.Serializable]
    public class AchievementsStates
    {
        public List<AchievementLockState> achievementsLockState;
        public List<PropertyValue> propertiesValue;
        /// <summary>
        /// Starts at 1; advancing it clamps it between 1 and systemSettings.totalRaw.
        /// </summary>
        public int currentActiveGroup;
        public int groupUnlockedCounter;
        /// <summary>
        /// Ids of the achievements currently in play when active groups are enabled; only these are
        /// checked and shown.
        /// </summary>
        public List<int> achievementsGroup;

        public AchievementsStates()
        {
            this.achievementsLockState = new List<AchievementLockState>();
            this.propertiesValue = new List<PropertyValue>();
            this.currentActiveGroup = 1;
            this.groupUnlockedCounter = 0;
            this.achievementsGroup = new List<int>();
        }
    }

    [System.Serializable]
    public class PropertyValue
    {
        public int propertyId;
        public float value;
        public PropertyValue(int propertyId, float value)
        {
            this.propertyId = propertyId;
            this.value = value;
        }
    }

    [System.Serializable]
    public class PropertyMap
    {
        public int propertyId;
        public List<int> achievementsId;

        public PropertyMap(int propertyId, int firstAchievementId)
        {
            this.propertyId = propertyId;
            this.achievementsId = new List<int>();
            this.achievementsId.Add(firstAchievementId);
        }
    }

    [System.Serializable]
    public class AchievementGroup
    {
        public int groupNo;

        public List<Achievement> achievements;
        public AchievementGroup(int groupNo)
        {
            this.groupNo = groupNo;
            achievements = new List<Achievement>();
        }

        public void AddAchievement(Achievement achievement)
        {
            achievements.Add(achievement);
        }
    }

    [System.Serializable]
    public class SystemSettings
    {
        public bool enableActiveGroup;
        /// <summary>
        /// Number of unlocks that completes the current group; the manager compares
        /// groupUnlockedCounter against it.
        /// </summary>
        public int activeGroupSize;
        public int totalRaw;
        public List<int> groupsSize;

        public SystemSettings()
        {
            enableActiveGroup = false;
            activeGroupSize = 2;
            groupsSize = new List<int>() { 2 };
        }
    }
}
