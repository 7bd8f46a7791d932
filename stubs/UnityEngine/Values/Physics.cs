// Stand-in for Unity's engine core (PhysicsModule): there is no physics world, so nothing is ever hit.
namespace UnityEngine
{
    // Only ever the empty result of a cast that hit nothing.
    public struct RaycastHit
    {
        public Collider collider => null;

        public Transform transform => null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance, int layerMask)
        {
            return false;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            return 0;
        }
    }
}
