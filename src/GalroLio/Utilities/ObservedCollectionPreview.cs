using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.Utilities
{
    /// <summary>
    /// Shows one item under the content transform for each element of an observed collection and
    /// keeps them in step with it.
    /// </summary>
    public class ObservedCollectionPreview<TItem, TData> : ICollectionObserver<TData> where TItem : Component
    {
        private readonly RectTransform _content;
        private readonly ILifetimeManager<TItem> _lifetime;
        private readonly Action<TItem, TData> _bind;
        private readonly List<TItem> _items = new List<TItem>();
        private IObservedCollection<TData> _collection;

        public ObservedCollectionPreview(RectTransform content, ILifetimeManager<TItem> lifetime, Action<TItem, TData> bind)
        {
            _content = content;
            _lifetime = lifetime;
            _bind = bind;
        }

        /// <summary>
        /// Stops watching the previous collection, if any, and shows the given one.
        /// </summary>
        public void Activate(IObservedCollection<TData> collection)
        {
            if (_collection != null)
            {
                _collection.RemoveObserver(this);
            }

            _collection = collection;
            _collection.AddObserver(this);
            Rebuild();
        }

        /// <summary>
        /// Stops watching and releases every shown item.
        /// </summary>
        public void Deactivate()
        {
            if (_collection != null)
            {
                _collection.RemoveObserver(this);
                _collection = null;
            }

            ReleaseAll();
        }

        private void Rebuild()
        {
            ReleaseAll();
            foreach (var data in _collection)
            {
                AddItem(data);
            }
        }

        private void AddItem(TData data)
        {
            var item = _lifetime.Instantiate(_content);
            // A reused item may already sit under the content, so it is moved to the end to keep
            // the collection's order.
            item.transform.SetAsLastSibling();
            _bind(item, data);
            _items.Add(item);
        }

        private void ReleaseAll()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _lifetime.Release(_items[i]);
            }
            _items.Clear();
        }

        void ICollectionObserver<TData>.OnCleared(IObservedCollection<TData> collection)
        {
            ReleaseAll();
        }

        void ICollectionObserver<TData>.OnInvalidated(IObservedCollection<TData> collection)
        {
            Rebuild();
        }

        void ICollectionObserver<TData>.OnAdded(IObservedCollection<TData> collection, TData value)
        {
            AddItem(value);
        }

        void ICollectionObserver<TData>.OnRemoved(IObservedCollection<TData> collection, TData value)
        {
            // The removed element's position is not reported, so the items are rebuilt.
            Rebuild();
        }
    }
}
