// Stand-in for Unity's UI ScrollRect: keeps its normalized scroll position as data (no layout, no
// inertia); onValueChanged fires when the normalized position changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public float horizontalNormalizedPosition
        {
            set { SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y)); }
        }
        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value)); }
        }

        void SetNormalizedPosition(Vector2 p)
        {
            if (p.x == m_NormalizedPosition.x && p.y == m_NormalizedPosition.y) return;
            m_NormalizedPosition = p;
            // Fires at once, whereas Unity raises onValueChanged from LateUpdate after the content
            // has moved.
            onValueChanged.Invoke(p);
        }
    }
}
