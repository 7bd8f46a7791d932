/*
 * Keeps released instances in a stack and hands them out again before asking the wrapped manager
 * for new ones. The wrapped manager therefore only sees Instantiate on a pool miss and Release
 * from ClearPool. Released objects are deactivated and are reactivated on reuse, and the pool has
 * no size limit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.Utilities {
    public class PooledLifetime<T> : ILifetimeManager<T> where T : MonoBehaviour {
        private readonly ILifetimeManager<T> _lifetimeManager;
        private readonly Stack<T> _pool;
        private readonly Transform _parent;
        /// <summary>
        /// Set only by the constructor that takes a parent. Without one, released objects stay
        /// under whatever parent they had.
        /// </summary>
        private readonly bool _hasParent;

        public PooledLifetime(ILifetimeManager<T> lifetimeManager) {
            _lifetimeManager = lifetimeManager;
            _pool = new Stack<T>();
            _hasParent = false;
        }

        public PooledLifetime(ILifetimeManager<T> lifetimeManager, Transform poolParent) : this(lifetimeManager) {
            _hasParent = true;
            _parent = poolParent;
        }

        public void ClearPool() {
            while (_pool.Count > 0) {
                _lifetimeManager.Release(_pool.Pop());
            }
        }
        
        T ILifetimeManager<T>.Instantiate(Transform parent) {
            if (_pool.Count > 0) {
                var instance = _pool.Pop();
                // The most recently released instance is reused first, and SetParent keeps its
                // world position.
                instance.transform.SetParent(parent);
                instance.gameObject.SetActive(true);
                return instance;
            }

            return _lifetimeManager.Instantiate(parent);
        }

        void ILifetimeManager<T>.Release(T value) {
            value.gameObject.SetActive(false);
            if (_hasParent) {
                value.transform.SetParent(_parent);
            }
            _pool.Push(value);
        }
    }
}
