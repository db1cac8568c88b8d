/*
 * Tracks achievement progress at runtime: callers add to property values by id or tag, each change
 * re-checks the achievements mapped to that property, and those whose property conditions all hold
 * are unlocked and announced through static events. Progress lives in an AchievementsStates object
 * that Awake loads from, or first creates as, a JSON file under the persistent data path, written
 * back on focus changes, pause, quit and resets. With active groups enabled, only a randomly drawn
 * selection counts; unlocking activeGroupSize of them raises the group event and freezes property
 * updates until the values are reset.
 */
using com.AchievementSystem;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.AchievementSystem
{
    public class AchievementManager : MonoBehaviour
    {
        private const string achievementFileName = "AchievementsStates.json";

        /// <summary>
        /// Set by the first instance to wake; later instances still load states but do not replace
        /// it.
        /// </summary>
        public static AchievementManager Instance = null;

        [Header("Achievement Data Asset")]
        public AchievementData data;

        [HideInInspector]
        public List<Property> properties;

        [HideInInspector]
        public List<Achievement> achievements;

        private AchievementsStates states;

        /// <summary>
        /// Set when a group completes; while true, SetPropertyValueForStates ignores every update
        /// until ResetAllProperties clears it.
        /// </summary>
        private bool needToResetProperties = false;

        private List<int> groupAchievementsId = new List<int>();

        public List<int> groupSelection = new List<int>();

        public delegate void OnAchievementCompleted(Achievement achievement);
        /// <summary>
        /// Static, so listeners subscribe without a manager reference; raised once per unlock,
        /// after the lock state is updated.
        /// </summary>
        public static event OnAchievementCompleted onAchievementCompleted;

        public delegate void OnAchievementGroupCompleted(int group);
        public static event OnAchievementGroupCompleted onAchievementGroupCompleted;

        public bool CurrentGroupUnlocked
        {
            get
            {
                // True once exactly activeGroupSize achievements have unlocked since the counter
                // was last reset; AchievementView uses it to show the reward button.
                return states.groupUnlockedCounter == data.systemSettings.activeGroupSize;
            }
        }

        public void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }

            InitAchievementsStates();
        }

        void Start()
        {
        }

        void Update()
        {
            
        }
        /// <summary>
        /// Called on both gaining and losing focus, so progress is written whenever focus changes.
        /// </summary>
        public void OnApplicationFocus(bool focus)
        {
            SaveData();
        }

        public void OnApplicationPause(bool pause)
        {
            SaveData();
        }

        public void OnApplicationQuit()
        {
            SaveData();
        }

        #region Public Functions

        /// <summary>
        /// Adds value to the saved state of the property with this id and checks its achievements,
        /// as the tag overload does.
        /// </summary>
        public void SetPropertyValue(int id, int value)
        {
            try
            {
                // GetPropertyIndex throws when the id is absent; the id read back from data equals
                // the one passed in, so the lookup only confirms it exists.
                SetPropertyValueForStates(data.properties[GetPropertyIndex(id)].Id, value);
            }
            catch (PropertyNotFoundException exception)
            {
                // Logs before rethrowing, so the caller still receives PropertyNotFoundException.
                Debug.LogError(exception.Message);
                throw exception;
            }
        }

        public void SetPropertyValue(string tag, float value)
        {

            // Every property whose tags contain the tag is updated, so one tag can drive several
            // properties; no match is not an error.
            for (int i = 0; i < data.properties.Count; i++)
            {
                if (data.properties[i].Tags.Contains(tag))
                {
                    SetPropertyValueForStates(data.properties[i].Id, value);
                }
            }
        }

        public bool IsAchievementUnloacked(int achievementId)
        {
            for (int i = 0; i < states.achievementsLockState.Count; i++)
            {
                if (states.achievementsLockState[i].achievementId.Equals(achievementId))
                {
                    return states.achievementsLockState[i].unloacked;
                }
            }

            // An id missing from the saved states counts as locked.
            return false;
        }

        public List<Achievement> GetAchievements()
        {
            if (!data.systemSettings.enableActiveGroup)
            {
                return data.achievements;
            }

            // Keeps the asset's order, filtered to the ids drawn for the current selection.
            List<Achievement> achievements = new List<Achievement>();

            for (int i = 0; i < data.achievements.Count; i++)
            {
                if (states.achievementsGroup.Contains(data.achievements[i].Id))
                {
                    achievements.Add(data.achievements[i]);
                }
            }

            return achievements;
        }

        public void SaveData()
        {
            File.WriteAllText(GetRalativePath(), JsonConvert.SerializeObject(states));
        }

        public void ActiveNewGroup()
        {
            states.groupUnlockedCounter = 0;
            // Pre-increment then clamp: with totalRaw 3, group 3 stays 3 and group 2 becomes 3.
            states.currentActiveGroup = Mathf.Clamp(++states.currentActiveGroup, 1, data.systemSettings.totalRaw);

            GetAchievementIdsForCurrentGroup();

            ResetAllProperties();
        }

        public void MakeNewGroup(bool reset = true)
        {
            groupSelection.Clear();

            int randomIndex;

            // Always draws two distinct group indices; the retry loop ends only if the asset has
            // at least two groups.
            for (int i = 0; i < 2; i++)
            {
                // Unity's integer Random.Range excludes the upper bound, so indices run from 0 to
                // Count minus 1.
                randomIndex = UnityEngine.Random.Range(0, data.achievementGroups.Count);
                while (groupSelection.Contains(randomIndex))
                {
                    randomIndex = UnityEngine.Random.Range(0, data.achievementGroups.Count);
                }

                groupSelection.Add(randomIndex);
            }

            // Replaces the previous selection with one randomly chosen achievement id from each
            // picked group.
            states.achievementsGroup.Clear();

            for (int i = 0; i < groupSelection.Count; i++)
            {
                Debug.Log(data.achievementGroups[groupSelection[i]].achievements.Count);
                randomIndex = UnityEngine.Random.Range(0, data.achievementGroups[groupSelection[i]].achievements.Count);

                states.achievementsGroup.Add(data.achievementGroups[groupSelection[i]].achievements[randomIndex].Id);
            }

            // Without reset, counters, values and lock flags are kept and nothing is saved;
            // GetAchievementsStates relies on this while building the first file.
            if (reset)
            {
                states.groupUnlockedCounter = 0;
                ResetAllProperties();
                ResetAllAchievements();
            }
        }

        #endregion
        #region Private Functions

        /// <summary>
        /// The index of the property with this id in the data list.
        /// </summary>
        private int GetPropertyIndex(int id)
        {
            for (int i = 0; i < data.properties.Count; i++)
            {
                if (data.properties[i].Id.Equals(id))
                {
                    return i;
                }
            }

            throw new PropertyNotFoundException("Property you are requesting is not found");
        }

        private int GetAchievementIndex(int achievementId)
        {
            for (int i = 0; i < data.achievements.Count; i++)
            {
                if (data.achievements[i].Id.Equals(achievementId))
                {
                    return i;
                }
            }

            throw new AchievementNotFoundException("Achievement you are requesting is not found");
        }
        
        /// <summary>
        /// Maps each property id of the achievement to its index in data.properties; ids with no
        /// matching property are skipped, so the result can be shorter than propertiesId.
        /// </summary>
        private List<int> GetPropertiesIndex(int achievementIndex)
        {
            List<int> propertyIndecis = new List<int>();

            for (int i = 0; i < data.achievements[achievementIndex].propertiesId.Count; i++)
            {
                for (int j = 0; j < data.properties.Count; j++)
                {
                    if (data.properties[j].Id.Equals(data.achievements[achievementIndex].propertiesId[i]))
                    {
                        propertyIndecis.Add(j);
                        break;
                    }
                }
            }

            return propertyIndecis;
        }

        /// <summary>
        /// Works on the achievements field and each achievement's Property objects rather than the
        /// asset; an achievement is listed once per matching property, so repeats are possible.
        /// </summary>
        private List<int> GetAchievementsIndexByPropertyId(int propertyId)
        {
            List<int> achievementsIndex = new List<int>();

            for (int i = 0; i < achievements.Count; i++)
            {
                for (int j = 0; j < achievements[i].Properties.Count; j++)
                {
                    if (achievements[i].Properties[j].Id.Equals(propertyId))
                    {
                        achievementsIndex.Add(i);
                    }
                }
            }

            return achievementsIndex;
        }

        private void SetPropertyValueForStates(int propertyId, float value)
        {
            // Skipped entirely while a completed group waits for a reset, so progress made then is
            // discarded.
            if (!this.needToResetProperties)
            {
                for (int i = 0; i < states.propertiesValue.Count; i++)
                {
                    if (states.propertiesValue[i].propertyId.Equals(propertyId))
                    {
                        // Accumulates rather than replaces: a stored 3 plus a value of 2 gives 5.
                        states.propertiesValue[i].value += value;

                        CheckAchievements(propertyId);
                    }
                }
            }
        }

        private void CheckAchievements(int propertyId)
        {
            // Only achievements listed for this property in propertyMap are re-checked;
            // achievements missing from the map never unlock through this path.
            List<int> affectedAchievements = GetAffectedAchievementsId(propertyId);

            for (int i = 0; i < affectedAchievements.Count; i++)
            {
                // Check if achivement in current group
                if (data.systemSettings.enableActiveGroup)
                {
                    if (!states.achievementsGroup.Contains(affectedAchievements[i]))
                    {
                        continue;
                    }
                }

                CheckSingleAchievement(affectedAchievements[i]);
            }
        }

        private void CheckSingleAchievement(int achievementId)
        {
            // Already unlocked achievements are skipped, so each one fires the completion event at
            // most once until lock states are reset.
            if (!IsAchievementUnloacked(achievementId))
            {
                if (ValidateAchievementGroup(achievementId))
                {
                    int achievementIndex = GetAchievementIndex(achievementId);
                    Achievement achievement = data.achievements[achievementIndex];

                    List<int> propertiesIndex = GetPropertiesIndex(achievementIndex);

                    int achivementCounter = 0;
                    for (int i = 0; i < propertiesIndex.Count; i++)
                    {
                        // Each property is tested against the value held in states, not the
                        // Property object's own value.
                        if (data.properties[propertiesIndex[i]].IsActive(GetPropertyValueFromStates(data.properties[propertiesIndex[i]].Id)))
                        {
                            achivementCounter++;
                        }
                    }

                    // Compared with the full id count: with two ids of which one condition holds,
                    // 1 is not 2 and the achievement stays locked. An achievement with no property
                    // ids reaches 0 equals 0 and unlocks on its first check.
                    if (achivementCounter == data.achievements[achievementIndex].propertiesId.Count)
                    {
                        // The unlock is held in memory until the next SaveData call.
                        SetAchievementLockStateToStates(achievementId, true);
                        if(onAchievementCompleted != null)
                          onAchievementCompleted(data.achievements[achievementIndex]);

                        if (data.systemSettings.enableActiveGroup)
                        {
                            CheckGroupUnlock();
                        }
                    }
                }
            }
        }

        private void CheckGroupUnlock()
        {
            /* Check if group is complected */
            states.groupUnlockedCounter++;

            // Equality test, so the group event fires on the unlock that reaches activeGroupSize,
            // for example the second when the size is 2.
            if (states.groupUnlockedCounter == data.systemSettings.activeGroupSize)
            {
                if (onAchievementGroupCompleted != null)
                    onAchievementGroupCompleted(states.currentActiveGroup);

                // Freezes property updates until ActiveNewGroup or MakeNewGroup(true) resets the
                // values.
                needToResetProperties = true;
            }
        }

        private List<int> GetAffectedAchievementsId(int propertyId)
        {
            for (int i = 0; i < data.propertyMap.Count; i++)
            {
                if (data.propertyMap[i].propertyId.Equals(propertyId))
                {
                    // Returns the map's own list, not a copy, from the first entry for this
                    // property.
                    return data.propertyMap[i].achievementsId;
                }
            }

            return new List<int>();
        }

        private float GetPropertyValueFromStates(int propertyId)
        {
            for (int i = 0; i < states.propertiesValue.Count; i++)
            {
                if (states.propertiesValue[i].propertyId.Equals(propertyId))
                {
                    return states.propertiesValue[i].value;
                }
            }

            return 0;
        }

        private void ResetAllProperties()
        {
            needToResetProperties = false;

            for (int i = 0; i < states.propertiesValue.Count; i++)
            {
                // Pairs saved values with asset properties by position, so both lists must keep
                // the order GetAchievementsStates built them in.
                states.propertiesValue[i].value = data.properties[i].InitialValue;
            }

            SaveData();
        }

        private void ResetAllAchievements()
        {
            for (int i = 0; i < states.achievementsLockState.Count; i++)
            {
                states.achievementsLockState[i].unloacked = false;
            }

            SaveData();
        }

        private void SetAchievementLockStateToStates(int achievementId, bool state)
        {
            for (int i = 0; i < states.achievementsLockState.Count; i++)
            {
                if (states.achievementsLockState[i].achievementId.Equals(achievementId))
                {
                    states.achievementsLockState[i].unloacked = state;
                    break;
                }
            }
        }

        private bool ValidateAchievementGroup(int achievementId)
        {
            if (data.systemSettings.enableActiveGroup)
            {
                return states.achievementsGroup.Contains(achievementId);
            }

            return true;
        }

        private void GetAchievementIdsForCurrentGroup()
        {
            groupAchievementsId.Clear();

            for (int i = 0; i < data.achievements.Count; i++)
            {
                if (data.achievements[i].GroupNo.Equals(states.currentActiveGroup))
                {
                    groupAchievementsId.Add(data.achievements[i].Id);
                }
            }
        }

        private void InitAchievementsStates()
        {
            // First run: build fresh states from the asset and write them; GetAchievementsStates
            // also assigns the states field.
            if (!File.Exists(GetRalativePath()))
            {
                using (FileStream fileStream = new FileStream(GetRalativePath(), FileMode.Create))
                {
                    using (StreamWriter writer = new StreamWriter(fileStream))
                    {
                        writer.Write(GetAchievementsStates());
                    }
                }
            }
            else
            {
                // Later runs restore saved values, lock flags and group selection from JSON as
                // they were written.
                states = JsonConvert.DeserializeObject<AchievementsStates>(File.ReadAllText(GetRalativePath()));
            }

            if (data.systemSettings.enableActiveGroup)
            {
                GetAchievementIdsForCurrentGroup();
            }
        }

        private string GetAchievementsStates()
        {
            string jsonString = string.Empty;

            // Replaces any current states with one value per asset property at its initial value
            // and one lock flag per achievement.
            states = new AchievementsStates();

            // Load properies values from achievements data
            for (int i = 0; i < data.properties.Count; i++)
            {
                states.propertiesValue.Add(new PropertyValue(data.properties[i].Id, data.properties[i].InitialValue));
            }

            // Load achievement lock state from achievements data
            for (int i = 0; i < data.achievements.Count; i++)
            {
                states.achievementsLockState.Add(new AchievementLockState(data.achievements[i].Id, data.achievements[i].Unlocked));
            }

            // Draws the first selection without resetting, since the values were just initialized
            // and the caller writes the file.
            MakeNewGroup(false);

            jsonString = JsonConvert.SerializeObject(states);

            return jsonString;
        }

        private string GetRalativePath()
        {
            return Application.persistentDataPath + "/" + achievementFileName;
        }

        #endregion
    }
}
