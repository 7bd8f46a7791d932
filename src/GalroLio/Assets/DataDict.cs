using System.Collections.Generic;

namespace GalroLio.Assets
{
    /// <summary>
    /// Generic dictionary collection which always returns a default value rather than
    /// null if the key doesn't exist.
    /// </summary>
    /// <typeparam name="K">The type of the key index</typeparam>
    /// <typeparam name="V">The type of the values being stored</typeparam>
    public class DataDict<K, V>
    {
        /// <summary>
        /// The default is returned by Find and the indexer for absent keys; it is fixed at
        /// construction.
        /// </summary>
        public DataDict(V defaultValue, int initialCapacity = 64)
        {
            DefaultValue = defaultValue;
            _dict = new Dictionary<K, V>(initialCapacity);
        }

        public V DefaultValue { get; private set; }

        public V Find(K key)
        {
            if (_dict.TryGetValue(key, out var ret))
                return ret;
            return DefaultValue;
        }

        /// <summary>
        /// Unlike Find, this reports absence instead of returning the default.
        /// </summary>
        public bool TryGet(K key, out V value)
            => _dict.TryGetValue(key, out value);

        public V this[K key]
        {
            get => Find(key);
            // Setting overwrites an existing key, whereas Add throws on a duplicate.
            set => _dict[key] = value;
        }

        public bool ContainsKey(K key)
        {
            return _dict.ContainsKey(key);
        }

        public void Add(K key, V value)
        {
            _dict.Add(key, value);
        }

        public Dictionary<K, V>.KeyCollection Keys => _dict.Keys;
        public Dictionary<K, V>.ValueCollection Values => _dict.Values;
        private readonly Dictionary<K, V> _dict;
    }
}
