using System;
using System.Collections.Generic;

namespace GalroLio.Utilities
{
    /// <summary>
    /// Holds a value and raises ValueChanged with the new value when Set changes it.
    /// </summary>
    public class ObservedValue<T>
    {
        private T _value;

        public ObservedValue(T initialValue)
        {
            _value = initialValue;
        }

        public event Action<T> ValueChanged;

        public T Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Setting an equal value raises nothing.
        /// </summary>
        public void Set(T value)
        {
            if (EqualityComparer<T>.Default.Equals(_value, value))
            {
                return;
            }

            _value = value;
            ValueChanged?.Invoke(value);
        }

        /// <summary>
        /// Stores the value without raising ValueChanged.
        /// </summary>
        public void SetSecretly(T value)
        {
            _value = value;
        }
    }
}
