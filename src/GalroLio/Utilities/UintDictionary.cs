using System;
using System.Collections.Generic;

namespace GalroLio.Utilities
{
    /// <summary>
    /// A specialized dictionary for fast lookup of references indexed by uint keys.
    /// The internal storage is an Array inside a Dictionary for an extra layer of indirection.
    /// This means comparison operations for uints can be skipped and values wont have to be boxed.
    /// This works really well for up or even below 10000 entries.
    /// - Only supports: Add, Update, AddOrUpdate, Remove and Get
    /// - No concurrency
    /// - Key is explicit and must be managed by the user
    /// </summary>
    public class UintDictionary<V>
        where V : class
    {
        /// <summary>
        /// Slot state for one key. Valid separates an empty slot from a stored null value.
        /// </summary>
        private struct Entry
        {
            public bool Valid;
            public V Value;
        }

        private Entry[] _values;
        /// <summary>
        /// Highest key ever added. It bounds enumeration and copying, and is not lowered by Remove.
        /// </summary>
        private int _validUntil;

        public UintDictionary(int capacity = 16)
        {
            _values = new Entry[capacity];
        }

        /// <summary>
        /// Counts slots up to the highest key, not the number of stored values.
        /// </summary>
        public int Capacity => _validUntil + 1;

        /// <summary>
        /// The new length is at least 2n+1 and always large enough to hold index "until". Example:
        /// length 16 with key 100 gives 101; key 20 gives 33.
        /// </summary>
        private void Grow(uint until)
        {
            // The length needed is known, or roughly double the current length
            var len = (uint) (2 * _values.Length + 1);
            if (until >= len)
            {
                len = until + 1;
            }

            var newValues = new Entry[len];
            Array.Copy(_values, newValues, _validUntil + 1);
            _values = newValues;
        }

        public void Clear()
        {
            Array.Clear(_values, 0, Math.Min(_validUntil + 1, _values.Length));
            _validUntil = 0;
        }

        /// <summary>
        /// The key is the array index, so large keys allocate arrays that large. Adding an existing
        /// key throws.
        /// </summary>
        public void Add(uint key, V value)
        {
            if (_values.Length <= key)
            {
                Grow(key);
            }

            if (_values[key].Valid)
            {
                throw new ArgumentException("A value with the key " + key + " already exists", "key");
            }

            // Storing null is allowed; Get then returns null for a valid key.
            _values[key].Valid = true;
            _values[key].Value = value;
            _validUntil = Math.Max(_validUntil, (int)key);
        }

        public void Update(uint key, V value)
        {
            if (_values.Length <= key || !_values[key].Valid)
            {
                throw new KeyNotFoundException("No value with the key " + key + " exists.");
            }

            _values[key].Value = value;
        }

        public void AddOrUpdate(uint key, V value)
        {
            if (!Contains(key))
            {
                Add(key, value);
            }
            else
            {
                Update(key, value);
            }
        }

        public bool Remove(uint key)
        {
            if (_values.Length <= key || !_values[key].Valid)
            {
                return false;
            }

            _values[key].Valid = false;
            _values[key].Value = null;

            return true;
        }

        public bool Contains(uint key)
        {
            if (_values.Length <= key)
            {
                return false;
            }

            return _values[key].Valid;
        }

        public V Get(uint key)
        {
            if (_values.Length <= key || !_values[key].Valid)
            {
                throw new KeyNotFoundException("No value with the key " + key + " exists.");
            }

            return _values[key].Value;
        }

        public bool TryGet(uint key, out V value)
        {
            if (_values.Length <= key || !_values[key].Valid)
            {
                value = null;
                return false;
            }

            value = _values[key].Value;
            return true;
        }

        public V this[uint index]
        {
            get
            {
                return Get(index);
            }
            set
            {
                AddOrUpdate(index, value);
            }
        }

        /// <summary>
        /// Returns null both when the key is absent and when a null was stored.
        /// </summary>
        public V TryGet(uint key)
        {
            if (_values.Length <= key || !_values[key].Valid)
            {
                return null;
            }

            return _values[key].Value;
        }

        /// <summary>
        /// Yields values in ascending key order, skipping empty slots.
        /// </summary>
        public IEnumerator<V> GetEnumerator()
        {
            for (int k = 0; k <= _validUntil && k < _values.Length; k++)
            {
                if (_values[k].Valid)
                {
                    yield return _values[k].Value;
                }
            }
        }
    }
}
