/*
 * Extension methods that send Spawn and Recycle calls for prefabs and instances on to the static
 * ObjectPool. Overloads without a position use the origin and the identity rotation, and overloads
 * without a parent pass null. The generic forms spawn the component's GameObject and return the
 * component of the same type from the new instance.
 */
using UnityEngine;

namespace GalroLio.Utilities
{
    /// <summary>
    /// Spawn takes an instance of a prefab from its pool, Recycle gives it back; see ObjectPool.
    /// </summary>
    public static class ObjectPoolExtensions
    {
        public static GameObject Spawn(this GameObject prefab)
        {
            return ObjectPool.Spawn(prefab, null, Vector3.zero, Quaternion.identity);
        }

        public static GameObject Spawn(this GameObject prefab, Transform parent)
        {
            return ObjectPool.Spawn(prefab, parent, Vector3.zero, Quaternion.identity);
        }

        public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            return ObjectPool.Spawn(prefab, parent, position, rotation);
        }

        public static T Spawn<T>(this T prefab, Transform parent) where T : Component
        {
            // The result is found with GetComponent<T> on the spawned instance.
            return ObjectPool.Spawn(prefab.gameObject, parent, Vector3.zero, Quaternion.identity).GetComponent<T>();
        }

        public static T Spawn<T>(this T prefab, Transform parent, Vector3 position) where T : Component
        {
            return ObjectPool.Spawn(prefab.gameObject, parent, position, Quaternion.identity).GetComponent<T>();
        }

        public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
        {
            return ObjectPool.Spawn(prefab.gameObject, null, position, rotation).GetComponent<T>();
        }

        public static void Recycle(this GameObject instance)
        {
            ObjectPool.Recycle(instance);
        }

        public static void Recycle<T>(this T instance) where T : Component
        {
            // The whole GameObject the component sits on is recycled, not just the component.
            ObjectPool.Recycle(instance.gameObject);
        }

        /// <summary>
        /// The same as Lifetime.Pooled with this prefab.
        /// </summary>
        public static ILifetimeManager<T> Pooled<T>(this T prefab, PassthroughLifetime<T>.InstantiateHandler initFunc = null) where T : MonoBehaviour
        {
            // initFunc defaults to null and is passed on unchanged.
            return Lifetime.Pooled(prefab, initFunc);
        }
    }
}
