/*
 * A list that reports its changes to registered observers. Add, Remove and Clear each call the
 * matching observer method. Set and a BatchUpdater change the inner list directly and then call
 * OnInvalidated once, after which observers must read the whole list again. Reads and enumeration
 * go straight to the inner List<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GalroLio.Utilities
{
    /// <summary>
    /// A list that tells its observers of each add, remove and clear. Set and batch updates change
    /// many items at once and are reported as one invalidation.
    /// </summary>
    public class ObservedList<T> : IObservedCollection<T>
    {
        private readonly List<T> _items;
        private readonly List<ICollectionObserver<T>> _observers = new List<ICollectionObserver<T>>();

        public ObservedList(int capacity)
        {
            _items = new List<T>(capacity);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public void AddObserver(ICollectionObserver<T> observer)
        {
            _observers.Add(observer);
        }

        public void RemoveObserver(ICollectionObserver<T> observer)
        {
            _observers.Remove(observer);
        }

        public void Add(T item)
        {
            _items.Add(item);
            // Observers are iterated over a copy, so an observer can add or remove observers
            // inside its callback without breaking the loop.
            foreach (var observer in _observers.ToArray())
            {
                observer.OnAdded(this, item);
            }
        }

        public bool Remove(T item)
        {
            // Nothing is reported when the item is not in the list. Only the first equal item is
            // removed.
            if (!_items.Remove(item))
            {
                return false;
            }

            foreach (var observer in _observers.ToArray())
            {
                observer.OnRemoved(this, item);
            }
            return true;
        }

        public void Clear()
        {
            // Observers are told even when the list was already empty.
            _items.Clear();
            foreach (var observer in _observers.ToArray())
            {
                observer.OnCleared(this);
            }
        }

        /// <summary>
        /// Replaces the whole contents.
        /// </summary>
        public void Set(IEnumerable<T> items)
        {
            // The list is cleared and filled before any notification, so observers see only the
            // final contents.
            _items.Clear();
            _items.AddRange(items);
            RaiseInvalidated();
        }

        /// <summary>
        /// The returned updater changes the list without notifications until FinishBatchUpdate.
        /// </summary>
        public BatchUpdater BeginBatchUpdate()
        {
            // Each call makes a new updater over the same list. Nothing is locked, and changes
            // show to readers at once; only the notification waits.
            return new BatchUpdater(this);
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        private void RaiseInvalidated()
        {
            foreach (var observer in _observers.ToArray())
            {
                observer.OnInvalidated(this);
            }
        }

        public class BatchUpdater
        {
            private readonly ObservedList<T> _list;

            internal BatchUpdater(ObservedList<T> list)
            {
                _list = list;
            }

            /// <summary>
            /// Batch operations write to the list and raise nothing. If FinishBatchUpdate is never
            /// called, observers are never told.
            /// </summary>
            public void Add(T item)
            {
                _list._items.Add(item);
            }

            public void AddRange(IEnumerable<T> items)
            {
                _list._items.AddRange(items);
            }

            public void Clear()
            {
                _list._items.Clear();
            }

            /// <summary>
            /// Sorts the list by key; items with equal keys keep their order.
            /// </summary>
            public void OrderBy<TKey>(Func<T, TKey> keySelector)
            {
                // ToList runs the lazy query before the Clear below; without it, the query would
                // read the list after it had been emptied.
                var ordered = _list._items.OrderBy(keySelector).ToList();
                _list._items.Clear();
                _list._items.AddRange(ordered);
            }

            public void FinishBatchUpdate()
            {
                // It can be called more than once, and each call raises another invalidation.
                _list.RaiseInvalidated();
            }
        }
    }
}
