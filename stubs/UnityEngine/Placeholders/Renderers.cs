// Stand-in for Unity's renderers: materials, sprites, meshes and colours are kept; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        // Replaced, never changed in place, so clones of the component do not share changes.
        private Material[] m_Materials = new Material[0];
        private bool m_Instanced;
        private MaterialPropertyBlock m_PropertyBlock;

        public bool enabled { get; set; } = true;

        // With no meshes placed in a world, the bounds are whatever was last set (an empty box at the origin).
        public Bounds bounds { get; set; }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instanced = false;
            }
        }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                Material[] materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
                materials[0] = value;
                m_Materials = materials;
            }
        }

        // The first read gives this renderer its own copies of the shared materials, as in Unity.
        public Material[] materials
        {
            get
            {
                MakeInstances();
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                m_Instanced = true;
            }
        }

        public Material material
        {
            get
            {
                MakeInstances();
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_PropertyBlock = properties;
        }

        private void MakeInstances()
        {
            if (m_Instanced)
            {
                return;
            }
            Material[] instances = new Material[m_Materials.Length];
            for (int i = 0; i < instances.Length; i++)
            {
                instances[i] = m_Materials[i] != null ? new Material(m_Materials[i]) : null;
            }
            m_Materials = instances;
            m_Instanced = true;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        // Serialized as m_Mesh, as in Unity.
        private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }

        public Transform[] bones { get; set; } = new Transform[0];

        public Transform rootBone { get; set; }

        // Nothing animates the bones, so the baked pose is the mesh as it is.
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh != null)
            {
                sharedMesh.CopyTo(mesh);
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public Vector2 size { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        private bool m_Emitting = true;

        public EmissionModule emission => new EmissionModule(this);

        // There are no particles to simulate.
        public void Simulate(float t, bool withChildren, bool restart)
        {
        }

        // A handle on the system's emission settings: setting enabled on a copy changes the system.
        public struct EmissionModule
        {
            private readonly ParticleSystem m_ParticleSystem;

            internal EmissionModule(ParticleSystem particleSystem)
            {
                m_ParticleSystem = particleSystem;
            }

            public bool enabled
            {
                get => m_ParticleSystem.m_Emitting;
                set => m_ParticleSystem.m_Emitting = value;
            }
        }
    }
}
