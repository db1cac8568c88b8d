// Stand-in for Unity's UI Shadow and Outline effects: keep their color; draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { set { m_EffectColor = value; } }
    }

    public class Outline : Shadow { }
}
