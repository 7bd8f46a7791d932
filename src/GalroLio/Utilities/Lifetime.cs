/*
 * Builds ILifetimeManager instances for MonoBehaviour prefabs. Instantiated clones the prefab
 * directly and wraps the spawner in PassthroughLifetime only when an init callback is given.
 * Pooled puts that result behind a PooledLifetime with no pool parent.
 */
using UnityEngine;

namespace GalroLio.Utilities {
    public static class Lifetime {	
        public static ILifetimeManager<T> Instantiated<T>(
            T prefab,
            PassthroughLifetime<T>.InstantiateHandler initFunc = null) where T : MonoBehaviour {
            return initFunc == null ? (ILifetimeManager<T>) new PrototypeSpawner<T>(prefab) : new PassthroughLifetime<T>(new PrototypeSpawner<T>(prefab), initFunc, null);
        }

        public static ILifetimeManager<T> Pooled<T>(
            T prefab,
            PassthroughLifetime<T>.InstantiateHandler initFunc = null) where T : MonoBehaviour {
            return new PooledLifetime<T>(Instantiated(prefab, initFunc));
        }
    }
}
