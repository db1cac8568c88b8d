/*
 * Describes one measurable condition: an id, a name, tags for bulk updates, a starting value and a
 * comparison against a threshold. IsActive applies that comparison to a value supplied by the
 * caller; AchievementManager passes the value it keeps in its saved states. The class also keeps
 * its own runtime value, which Reset and SetValue change.
 */
using UnityEngine;
using System.Collections.Generic;

namespace com.AchievementSystem
{
    [System.Serializable]
    public class Property
    {
        public const string Kill = "Kill";

        [SerializeField]
        private int id;

        [SerializeField]
        private string name;

        /// <summary>
        /// Lacks SerializeField, so Unity keeps it out of the asset; it holds whatever Reset and
        /// SetValue last left.
        /// </summary>
        private float value;

        [SerializeField]
        private ActivationState activationState;

        [SerializeField]
        private float activationValue;

        [SerializeField]
        private float initialValue;

        [SerializeField]
        private List<string> tags;

        public Property()
        { }

        /// <summary>
        /// Takes whole-number initial and activation values, stored as floats, and calls Reset so
        /// value starts at initialValue.
        /// </summary>
        public Property(int id, string name, int initialValue, ActivationState activationState, int activationValue, List<string> tags = null)
        {
            this.id = id;
            this.name = name;
            this.activationState = activationState;
            this.activationValue = activationValue;
            this.initialValue = initialValue;
            this.tags = tags;
            Reset();
        }

        public int Id
        {
            get
            {
                return this.id;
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

        public float Value
        {
            get
            {
                return this.value;
            }
        }

        public float InitialValue
        {
            get
            {
                return this.initialValue;
            }

            set
            {
                this.initialValue = value;
            }
        }

        public ActivationState ActivationState
        {
            get
            {
                return this.activationState;
            }

            set
            {
                this.activationState = value;
            }
        }

        public float ActivationValue
        {
            get
            {
                return this.activationValue;
            }

            set
            {
                this.activationValue = value;
            }
        }

        public List<string> Tags
        {
            get
            {
                return this.tags;
            }

            set
            {
                this.tags = value;
            }
        }

        public void Reset()
        {
            value = initialValue;
        }

        /// <summary>
        /// Adds to the current value instead of replacing it.
        /// </summary>
        public void SetValue(int value)
        {
            this.value += value;
        }

        /// <summary>
        /// Inside this method value is the parameter, which hides the field, so the stored runtime
        /// value plays no part.
        /// </summary>
        public bool IsActive(float value)
        {
            switch (activationState)
            {
                case ActivationState.Equal:
                    // Exact float equality, so the value must land precisely on the threshold.
                    return value == this.activationValue ? true : false;
                case ActivationState.GreaterThen:
                    return value > this.activationValue ? true : false;
                case ActivationState.GreaterThenOrEqual:
                    // With activationValue 10, a value of 10 or 10.5 passes and 9.5 fails.
                    return value >= this.activationValue ? true : false;
                case ActivationState.LessThen:
                    return value < this.activationValue ? true : false;
                case ActivationState.LessThenOrEqual:
                    return value <= this.activationValue ? true : false;
                default:
                    // Any enum value not listed counts as inactive.
                    return false;
            }
        }
    }
}
