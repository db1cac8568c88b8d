// Stand-in for Unity's UI Image: keeps its sprite, fill settings and color; draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin90 { BottomLeft, TopLeft, TopRight, BottomRight }
        public enum Origin180 { Bottom, Left, Top, Right }
        public enum Origin360 { Bottom, Right, Top, Left }

        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] int m_FillOrigin;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        // The sprite shown in place of sprite while set; reads back sprite when none is set.
        public Sprite overrideSprite
        {
            set { m_OverrideSprite = value; }
        }
        public float fillAmount { set { m_FillAmount = Mathf.Clamp01(value); } }
        public int fillOrigin { set { m_FillOrigin = value; } }
    }
}
