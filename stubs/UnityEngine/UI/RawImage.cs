// Stand-in for Unity's UI RawImage: keeps its texture; draws nothing.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { set { m_Texture = value; } }
    }
}
