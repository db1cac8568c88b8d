// Stand-in for Unity's UI Scrollbar: value (0 to 1) kept as data; onValueChanged fires when the
// value changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool sendCallback)
        {
            float before = value;
            // Clamped as in Unity, but without Unity's rounding to numberOfSteps.
            m_Value = Mathf.Clamp01(input);
            if (before == value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }
    }
}
