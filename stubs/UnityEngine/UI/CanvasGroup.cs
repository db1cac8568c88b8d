// Stand-in for Unity's CanvasGroup: keeps alpha, interactable and ignoreParentGroups (UI
// Selectables below a non-interactable group refuse interaction).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = value; } }
        public bool interactable { get { return m_Interactable; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } }
    }
}
