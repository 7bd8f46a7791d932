// Stand-in for Unity's engine core (UnityEngine.CoreModule): Bounds, an axis-aligned box.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = new Vector3(size.x * 0.5f, size.y * 0.5f, size.z * 0.5f);
        }

        public Vector3 center
        {
            get => m_Center;
            set => m_Center = value;
        }

        public Vector3 extents
        {
            get => m_Extents;
            set => m_Extents = value;
        }

        /// <summary>
        /// Read-only here. In Unity, setting min or max moves that corner through SetMinMax, which
        /// Unity also makes public.
        /// </summary>
        public Vector3 min => new Vector3(m_Center.x - m_Extents.x, m_Center.y - m_Extents.y, m_Center.z - m_Extents.z);

        public Vector3 max => new Vector3(m_Center.x + m_Extents.x, m_Center.y + m_Extents.y, m_Center.z + m_Extents.z);

        public void Encapsulate(Bounds bounds)
        {
            Vector3 min = this.min;
            Vector3 max = this.max;
            Vector3 otherMin = bounds.min;
            Vector3 otherMax = bounds.max;
            SetMinMax(
                new Vector3(Mathf.Min(min.x, otherMin.x), Mathf.Min(min.y, otherMin.y), Mathf.Min(min.z, otherMin.z)),
                new Vector3(Mathf.Max(max.x, otherMax.x), Mathf.Max(max.y, otherMax.y), Mathf.Max(max.z, otherMax.z)));
        }

        private void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = new Vector3((max.x - min.x) * 0.5f, (max.y - min.y) * 0.5f, (max.z - min.z) * 0.5f);
            m_Center = new Vector3(min.x + m_Extents.x, min.y + m_Extents.y, min.z + m_Extents.z);
        }
    }
}
