// Stand-in for Unity's UI Selectable: keeps interactable.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { set { m_Interactable = value; } }

        /// <summary>
        /// Unlike Unity, parent CanvasGroups are not checked.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }
    }
}
