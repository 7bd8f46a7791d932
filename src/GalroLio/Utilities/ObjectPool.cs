using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.Utilities
{
    /// <summary>
    /// Keeps recycled instances per prefab, deactivated under one hidden root, and hands them out
    /// again before instantiating new ones. Spawn and Recycle are used through
    /// ObjectPoolExtensions.
    /// </summary>
    public static class ObjectPool
    {
        private static readonly Dictionary<GameObject, Stack<GameObject>> _pools = new Dictionary<GameObject, Stack<GameObject>>();
        /// <summary>
        /// Instance to the prefab it was spawned from.
        /// </summary>
        private static readonly Dictionary<GameObject, GameObject> _spawned = new Dictionary<GameObject, GameObject>();
        private static Transform _root;

        /// <summary>
        /// Fills the prefab's pool with initialSize idle instances ahead of use.
        /// </summary>
        public static void CreatePool<T>(T prefab, int initialSize) where T : Component
        {
            var pool = GetPool(prefab.gameObject);
            for (int i = 0; i < initialSize; i++)
            {
                var instance = Object.Instantiate(prefab.gameObject, Root, false);
                instance.SetActive(false);
                pool.Push(instance);
            }
        }

        /// <summary>
        /// Position and rotation are local to the parent; without a parent they are world values.
        /// </summary>
        internal static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            var pool = GetPool(prefab);
            GameObject instance = null;
            // An idle instance may have been destroyed with the scene it was made in; those are
            // dropped.
            while (instance == null && pool.Count > 0)
            {
                instance = pool.Pop();
            }

            if (instance == null)
            {
                instance = Object.Instantiate(prefab, parent, false);
            }
            else
            {
                instance.transform.SetParent(parent, false);
            }

            instance.transform.localPosition = position;
            instance.transform.localRotation = rotation;
            instance.SetActive(true);
            _spawned[instance] = prefab;
            return instance;
        }

        /// <summary>
        /// An instance the pool did not spawn is destroyed instead.
        /// </summary>
        internal static void Recycle(GameObject instance)
        {
            if (!_spawned.TryGetValue(instance, out var prefab))
            {
                Object.Destroy(instance);
                return;
            }

            _spawned.Remove(instance);
            instance.SetActive(false);
            instance.transform.SetParent(Root, false);
            GetPool(prefab).Push(instance);
        }

        private static Stack<GameObject> GetPool(GameObject prefab)
        {
            if (!_pools.TryGetValue(prefab, out var pool))
            {
                pool = new Stack<GameObject>();
                _pools.Add(prefab, pool);
            }

            return pool;
        }

        private static Transform Root
        {
            get
            {
                if (_root == null)
                {
                    var rootObject = new GameObject("ObjectPool");
                    Object.DontDestroyOnLoad(rootObject);
                    _root = rootObject.transform;
                }

                return _root;
            }
        }
    }
}
