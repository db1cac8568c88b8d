// Stand-in for Unity's UI Selectable: keeps interactable; selecting tells
// the current EventSystem. Interaction is also refused under a CanvasGroup that is not interactable.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { set { m_Interactable = value; } }

        // interactable, and every enabled CanvasGroup above (up to one that ignores its parents) allows it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            var groups = new List<CanvasGroup>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                t.GetComponents(groups);
                bool stop = false;
                foreach (CanvasGroup g in groups)
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) break;
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }
    }
}
