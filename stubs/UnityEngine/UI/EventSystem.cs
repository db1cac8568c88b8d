// Stand-in for Unity's EventSystem and UIBehaviour (UnityEngine.EventSystems): no pointer input
// reaches the UI here, so the pointer is never over a UI object; keeps the selected object.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { return s_Current != null ? s_Current : null; }
        }

        public bool alreadySelecting { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting) return;
            alreadySelecting = true;
            m_CurrentSelected = selected;
            alreadySelecting = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (s_Current == null) s_Current = this;
        }

        protected override void OnDisable()
        {
            if (ReferenceEquals(s_Current, this)) s_Current = null;
            base.OnDisable();
        }
    }
}
