// Stand-in for the Unity engine: Material, Sprite, Renderer, SpriteRenderer, MeshRenderer, ParticleSystem
// (plain: nothing is drawn; the values are kept; new Sprite()/new Material() are blank placeholders).
namespace UnityEngine
{
    public class Material : Object
    {
        public Material()
        {
        }

        /// <summary>
        /// An empty body in this stub: the offset is not kept, whereas Unity stores it on the
        /// material for the named texture property.
        /// </summary>
        public void SetTextureOffset(string pName, Vector2 pValue)
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite()
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private string m_SortingLayerName = "Default";
        [SerializeField] private int m_SortingOrder;

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystem : Component
    {
        public void Play()
        {
        }
    }
}
