using System;
using System.Collections.Generic;

namespace GalroLio.Utilities
{
    /// <summary>
    /// A value that becomes available later. It is completed once through its Setter; listeners
    /// added before that are called when it completes, listeners added after are called at once.
    /// </summary>
    public class Future<T>
    {
        private T _value;
        private List<Action<T>> _listeners = new List<Action<T>>();

        private Future()
        {
        }

        public bool HasValue { get; private set; }

        /// <summary>
        /// Throws while the future is not completed; check HasValue or use WhenAvailable.
        /// </summary>
        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    throw new InvalidOperationException("The future has no value yet.");
                }

                return _value;
            }
        }

        /// <summary>
        /// Creates an open future; only the holder of the setter can complete it.
        /// </summary>
        public static Future<T> Create(out Setter setter)
        {
            var future = new Future<T>();
            setter = new Setter(future);
            return future;
        }

        public void WhenAvailable(Action<T> listener)
        {
            if (HasValue)
            {
                listener(_value);
            }
            else
            {
                _listeners.Add(listener);
            }
        }

        private void Complete(T value)
        {
            if (HasValue)
            {
                throw new InvalidOperationException("The future has already been completed.");
            }

            _value = value;
            HasValue = true;

            // The list is released first, so each listener runs once even if it adds listeners.
            var listeners = _listeners;
            _listeners = null;
            for (int i = 0; i < listeners.Count; i++)
            {
                listeners[i](value);
            }
        }

        /// <summary>
        /// Completes its future; a second Set throws.
        /// </summary>
        public class Setter
        {
            private readonly Future<T> _future;

            internal Setter(Future<T> future)
            {
                _future = future;
            }

            public void Set(T value)
            {
                _future.Complete(value);
            }
        }
    }
}
