// Stand-in for Unity's engine core (UnityEngine.CoreModule): Plane and its ray intersection.
namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 m_Normal;
        private float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            float length = Mathf.Sqrt(inNormal.x * inNormal.x + inNormal.y * inNormal.y + inNormal.z * inNormal.z);
            m_Normal = length > 0.00001f
                ? new Vector3(inNormal.x / length, inNormal.y / length, inNormal.z / length)
                : new Vector3(0f, 0f, 0f);
            m_Distance = -Dot(m_Normal, inPoint);
        }

        // False when the ray runs parallel to the plane (enter 0) or points away from it (enter negative).
        public bool Raycast(Ray ray, out float enter)
        {
            float towards = Dot(ray.direction, m_Normal);
            float distanceAlongNormal = -Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Abs(towards) < 1e-6f)
            {
                enter = 0f;
                return false;
            }
            enter = distanceAlongNormal / towards;
            return enter > 0f;
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }
}
