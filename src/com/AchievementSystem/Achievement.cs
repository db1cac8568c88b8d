/*
 * Describes one achievement as serializable data: an id, display name, description, sprite, group
 * number and the properties it needs, kept either as Property objects or as a list of property
 * ids. AchievementManager works from the id list, resolving each id against its data asset's
 * property list to decide when the achievement unlocks. AchievementLockState is the small record
 * the manager saves per achievement, pairing an id with its unlocked flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.AchievementSystem
{
    [System.Serializable]
    public class Achievement
    {
        [SerializeField]
        private int id;

        [SerializeField]
        private string name;

        [SerializeField]
        private string description;

        [SerializeField]
        private Sprite sprite;

        [SerializeField]
        private List<Property> properties;

        /// <summary>
        /// Ids of the properties this achievement depends on; AchievementManager counts the
        /// achievement complete only when every id here resolves to a property whose condition
        /// holds. It is public and also exposed through PropertiesId, so both reach the same list.
        /// </summary>
        public List<int> propertiesId;

        public List<int> selectedPropertiesIndex; 

        /// <summary>
        /// Not marked for serialization, so Unity does not store it in the asset; only the
        /// constructors set it, always to false.
        /// </summary>
        private bool unlocked;

        [SerializeField]
        private int groupNo;
        public Achievement()
        { }

        /// <summary>
        /// Builds from Property objects and starts an empty id list, leaving
        /// selectedPropertiesIndex null.
        /// </summary>
        public Achievement(int id, string name, string description, int groupNo, List<Property> properties)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            this.groupNo = groupNo;
            this.properties = properties;
            this.unlocked = false;
            this.propertiesId = new List<int>();
        }

        /// <summary>
        /// Builds from id lists, taking both lists as given without copying and leaving the
        /// Property object list null.
        /// </summary>
        public Achievement(int id, string name, string description, int groupNo, List<int> propertiesId, List<int> selectedPropertiesIndex)
        {
            this.id = id;
            this.name = name;
            this.description = description;
            this.groupNo = groupNo;
            this.propertiesId = propertiesId;
            this.unlocked = false;
            this.selectedPropertiesIndex = selectedPropertiesIndex;
        }

        public int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        public Sprite AchievementSprite
        {
            get
            {
                return this.sprite;
            }

            set
            {
                this.sprite = value;
            }
        }

        public bool Unlocked
        {
            get
            {
                return unlocked;
            }
        }

        public List<Property> Properties
        {
            get
            {
                return this.properties;
            }

            set
            {
                this.properties = value;
            }
        }

        public List<int> PropertiesId
        {
            get
            {
                return this.propertiesId;
            }

            set
            {
                this.propertiesId = value;
            }
        }

        public List<int> SelectedPropertiesIndex
        {
            get
            {
                return this.selectedPropertiesIndex;
            }

            set
            {
                this.selectedPropertiesIndex = value;
            }
        }

        public int GroupNo
        {
            get
            {
                return groupNo;
            }

            set
            {
                groupNo = value;
            }
        }

        public void AddProperty(int propertyId)
        {
            this.propertiesId.Add(propertyId);
        }

        /// <summary>
        /// Removes by position in the id list, not by property id, so an index outside the list
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveProperty(int index)
        {
            this.propertiesId.RemoveAt(index);
        }

        public bool HasProperty(int propertyId)
        {
            return propertiesId.Contains(propertyId);
        }

        public bool CheckAchievement()
        {
            int propertyResultCounter = 0;
            for (int i = 0; i < properties.Count; i++)
            {
            }

            if (propertyResultCounter == properties.Count)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Serialized by AchievementManager into the saved JSON, where each public field name becomes a
    /// key, so renaming unloacked would leave the flags in existing files unread.
    /// </summary>
    [System.Serializable]
    public class AchievementLockState
    {
        public int achievementId;
        public bool unloacked;

        public AchievementLockState(int achievementId, bool unloacked)
        {
            this.achievementId = achievementId;
            this.unloacked = unloacked;
        }
    }
}
