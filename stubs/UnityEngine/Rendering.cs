// Stand-ins for Unity's drawing parts: renderers, materials, lights, particles and GUI textures. There
// is no renderer behind them; they only hold what the scripts set and read.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public int renderQueue = 2000;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            renderQueue = source.renderQueue;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material material
        {
            // Reading material gives the shared material here, so edits reach every renderer that
            // uses it; Unity hands each renderer its own copy.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
    }
}
