/*
 * Finds Unity components for keys through a caller-supplied finder and remembers each non-null
 * result, so the finder runs at most once per key that it has resolved. TryGet is the single
 * lookup path: Get calls it and turns a null result into an exception, and enumeration exposes
 * only the remembered pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.Utilities
{
    public class ComponentCache<K, V> : IEnumerable<KeyValuePair<K, V>> where V : Component
    {
        private readonly Dictionary<K, V> _cachedComponents;
        private readonly Func<K, V> _finder;


        public ComponentCache(Func<K, V> finder)
        {
            _cachedComponents = new Dictionary<K, V>();
            _finder = finder;
        }

        public V Get(K key)
        {
            var component = TryGet(key);

            // Naming the component type and the key in the message shows which lookup failed.
            if (component == null)
            {
                throw new Exception("Failed to find component " + typeof(V).Name + " on object " + key.ToString());
            }

            return component;
        }

        public V TryGet(K key)
        {
            // Null results are not stored, so a key that is not found calls the finder again on
            // every lookup until it finds something.
            if (!_cachedComponents.TryGetValue(key, out V component))
            {
                component = _finder(key);

                if (component != null)
                {
                    _cachedComponents[key] = component;
                }
            }

            return component;
        }

        /// <summary>
        /// Enumerates only dictionary entries, i.e. non-null results already returned by the finder.
        /// </summary>
        public IEnumerable<V> CachedComponents
        {
            get { return _cachedComponents.Values; }
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return _cachedComponents.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _cachedComponents.GetEnumerator();
        }
    }
}
