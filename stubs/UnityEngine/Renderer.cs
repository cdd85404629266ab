// Stand-in for Unity's materials and renderers: state only (enabled, texture offset); each renderer gets its own material instance.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }

        public Material(Material source)
        {
            if (source != null)
            {
                name = source.name;
                mainTextureOffset = source.mainTextureOffset;
            }
        }
    }

    public class Renderer : Component
    {
        // Keyed by the renderer object itself, so a clone made by Instantiate never shares its original's instance.
        private static readonly ConditionalWeakTable<Renderer, Material> instances = new ConditionalWeakTable<Renderer, Material>();
        [SerializeField] private Material m_Material;

        public bool enabled { get; set; } = true;

        // As in Unity, the first read copies the assigned material into an instance owned by this renderer.
        public Material material
        {
            get
            {
                if (!instances.TryGetValue(this, out Material m) || m == null)
                {
                    m = new Material(m_Material);
                    m.name = (m_Material != null ? m_Material.name : "Default-Material") + " (Instance)";
                    instances.AddOrUpdate(this, m);
                    m_Material = m;
                }
                return m;
            }
            set
            {
                m_Material = value;
                instances.AddOrUpdate(this, value);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
