// Stand-in for Unity's Mesh and MeshFilter: the vertex channels and submesh indices are kept; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_UV = new Vector2[0];
        private Color32[] m_Colors32 = new Color32[0];
        private BoneWeight[] m_BoneWeights = new BoneWeight[0];
        private Matrix4x4[] m_Bindposes = new Matrix4x4[0];

        // One index list per submesh; a new mesh has one empty submesh.
        private List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public int vertexCount => m_Vertices.Length;

        // The getters return copies, as Unity's do.
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set => m_Vertices = (Vector3[])value.Clone();
        }

        /// <summary>
        /// None of these setters checks length, so a normals or uv array of any size is stored;
        /// Unity logs an error when such a channel does not match the vertex count.
        /// </summary>
        public Vector3[] normals
        {
            get => (Vector3[])m_Normals.Clone();
            set => m_Normals = (Vector3[])value.Clone();
        }

        public Vector4[] tangents
        {
            get => (Vector4[])m_Tangents.Clone();
            set => m_Tangents = (Vector4[])value.Clone();
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_UV.Clone();
            set => m_UV = (Vector2[])value.Clone();
        }

        public Color32[] colors32
        {
            get => (Color32[])m_Colors32.Clone();
            set => m_Colors32 = (Color32[])value.Clone();
        }

        public BoneWeight[] boneWeights
        {
            get => (BoneWeight[])m_BoneWeights.Clone();
            set => m_BoneWeights = (BoneWeight[])value.Clone();
        }

        public Matrix4x4[] bindposes
        {
            get => (Matrix4x4[])m_Bindposes.Clone();
            set => m_Bindposes = (Matrix4x4[])value.Clone();
        }

        // All submeshes' indices one after the other; setting it leaves one submesh.
        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] subMesh in m_SubMeshes)
                {
                    all.AddRange(subMesh);
                }
                return all.ToArray();
            }
            // Indices are not checked against the vertex count; Unity logs an error for indices
            // that point past the vertices.
            set => m_SubMeshes = new List<int[]> { (int[])value.Clone() };
        }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                List<int[]> subMeshes = new List<int[]>();
                for (int i = 0; i < value; i++)
                {
                    subMeshes.Add(i < m_SubMeshes.Count ? m_SubMeshes[i] : new int[0]);
                }
                m_SubMeshes = subMeshes;
            }
        }

        public void SetVertices(List<Vector3> inVertices)
        {
            m_Vertices = inVertices.ToArray();
        }

        /// <summary>
        /// calculateBounds is ignored and the indices go unchecked, unlike Unity, which
        /// recalculates bounds by default and rejects indices past the vertices.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            List<int[]> subMeshes = new List<int[]>(m_SubMeshes);
            subMeshes[submesh] = (int[])triangles.Clone();
            m_SubMeshes = subMeshes;
        }

        public int[] GetIndices(int submesh)
        {
            return (int[])m_SubMeshes[submesh].Clone();
        }

        // Where the submesh starts in the triangles of the whole mesh.
        public uint GetIndexStart(int submesh)
        {
            uint start = 0;
            for (int i = 0; i < submesh; i++)
            {
                start += (uint)m_SubMeshes[i].Length;
            }
            return start;
        }

        public uint GetIndexCount(int submesh)
        {
            return (uint)m_SubMeshes[submesh].Length;
        }

        // Every channel goes to the other mesh, which ends up equal to this one.
        internal void CopyTo(Mesh target)
        {
            target.m_Vertices = m_Vertices;
            target.m_Normals = m_Normals;
            target.m_Tangents = m_Tangents;
            target.m_UV = m_UV;
            target.m_Colors32 = m_Colors32;
            target.m_BoneWeights = m_BoneWeights;
            target.m_Bindposes = m_Bindposes;
            target.m_SubMeshes = new List<int[]>(m_SubMeshes);
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_Instanced;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set
            {
                m_Mesh = value;
                m_Instanced = false;
            }
        }

        // The first read makes this filter its own copy of the shared mesh, as in Unity.
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    // The copy keeps an empty name; Unity names the instance after the shared mesh
                    // with " Instance" appended.
                    Mesh instance = new Mesh();
                    if (m_Mesh != null)
                    {
                        m_Mesh.CopyTo(instance);
                    }
                    m_Mesh = instance;
                    m_Instanced = true;
                }
                return m_Mesh;
            }
        }
    }
}
