/*
 * Creates instances by cloning one prototype under a given parent, and ends them by destroying
 * their whole GameObject.
 */
using UnityEngine;

namespace GalroLio.Utilities {
    public class PrototypeSpawner<T> : ILifetimeManager<T> where T : MonoBehaviour {
        private readonly T _prototype;
        private readonly bool _destroyImmediate;

        public PrototypeSpawner(T prototype, bool destroyImmediate = false) {
            _destroyImmediate = destroyImmediate;
            _prototype = prototype;
        }

        T ILifetimeManager<T>.Instantiate(Transform parent) {
            return Object.Instantiate(_prototype, parent);
        }

        void ILifetimeManager<T>.Release(T value) {
            // DestroyImmediate removes the object at once, while Destroy defers removal to the end
            // of the current frame.
            if (_destroyImmediate) {
                Object.DestroyImmediate(value.gameObject);
            }
            else {
                Object.Destroy(value.gameObject);
            }
        }
    }
}
