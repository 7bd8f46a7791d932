// Stand-in for Unity's engine core (PhysicsModule): queries over the active colliders' world bounds (boxes along the
// world's axes), with layer masks; nothing moves or collides.
using System.Collections.Generic;

namespace UnityEngine
{
    // What a cast hit: the collider, and where along the ray (the host's raycaster reads the point).
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider => m_Collider;

        public Transform transform => m_Collider == null ? null : m_Collider.transform;
    }

    public static class Physics
    {
        // Every layer but "Ignore Raycast", as in Unity.
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            List<RaycastHit> hits = RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        // The box swept along the direction: a collider is hit when the box, as wide as its turned self along the
        // world's axes, runs into its bounds within the distance; one it overlaps at the start is not, as in Unity.
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            Vector3 reach = Vector3.zero;
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 turned = orientation * new Vector3(
                    (corner & 1) == 0 ? -halfExtents.x : halfExtents.x,
                    (corner & 2) == 0 ? -halfExtents.y : halfExtents.y,
                    (corner & 4) == 0 ? -halfExtents.z : halfExtents.z);
                reach = new Vector3(Mathf.Max(reach.x, Mathf.Abs(turned.x)), Mathf.Max(reach.y, Mathf.Abs(turned.y)), Mathf.Max(reach.z, Mathf.Abs(turned.z)));
            }
            Ray ray = new Ray(center, direction);
            foreach (Collider collider in ActiveColliders(layerMask))
            {
                Bounds bounds = collider.bounds;
                bounds.extents = bounds.extents + reach;
                float distance;
                if (Enters(ray, bounds, out distance) && distance <= maxDistance)
                {
                    return true;
                }
            }
            return false;
        }

        // The colliders whose bounds come within the radius of the position, as many as the array holds.
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int count = 0;
            foreach (Collider collider in ActiveColliders(layerMask))
            {
                if (count == results.Length)
                {
                    break;
                }
                if ((collider.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius)
                {
                    results[count++] = collider;
                }
            }
            return count;
        }

        // The hits along the ray within the distance, nearest first; a collider holding the ray's origin is not hit.
        internal static List<RaycastHit> RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in ActiveColliders(layerMask))
            {
                float distance;
                if (Enters(ray, collider.bounds, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { m_Collider = collider, m_Point = ray.GetPoint(distance), m_Distance = distance });
                }
            }
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits;
        }

        private static List<Collider> ActiveColliders(int layerMask)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0)
                {
                    colliders.Add(collider);
                }
            }
            return colliders;
        }

        // Where the ray enters the box (slab test); false when it misses it, starts inside it or the box lies behind.
        private static bool Enters(Ray ray, Bounds bounds, out float distance)
        {
            Vector3 origin = ray.origin;
            Vector3 direction = ray.direction;
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis];
                float t2 = (hi[axis] - o[axis]) / d[axis];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            }
            distance = enter;
            return enter <= exit && enter >= 0f;
        }
    }
}
