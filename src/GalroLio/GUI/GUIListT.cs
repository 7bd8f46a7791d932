using System;
using System.Collections.Generic;
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// List of item components under a content rect. Items come from a lifetime manager and go
    /// back to it when removed, so a pooled lifetime reuses them. The order of the list is the
    /// order of the items among the content's children.
    /// </summary>
    public class GUIList<T> where T : Component
    {
        private readonly RectTransform _content;
        private readonly ILifetimeManager<T> _lifetime;
        private readonly List<T> _items = new List<T>();

        public GUIList(RectTransform content, ILifetimeManager<T> lifetime)
        {
            _content = content;
            _lifetime = lifetime;
        }

        public int Count { get { return _items.Count; } }

        public T this[int index] { get { return _items[index]; } }

        /// <summary>
        /// Adds an item at the end. With updateLayout false the content's layout is not rebuilt,
        /// for callers that add several items and rebuild once.
        /// </summary>
        public T Add(bool updateLayout = true)
        {
            T item = _lifetime.Instantiate(_content);
            // A pooled item may still sit somewhere among the content's children.
            item.transform.SetAsLastSibling();
            _items.Add(item);

            if (updateLayout)
            {
                UpdateListLayout();
            }

            return item;
        }

        /// <summary>
        /// Items not in this list are ignored.
        /// </summary>
        public void Remove(T item)
        {
            if (_items.Remove(item))
            {
                _lifetime.Release(item);
            }
        }

        public void RemoveAt(int index)
        {
            T item = _items[index];
            _items.RemoveAt(index);
            _lifetime.Release(item);
        }

        public int IndexOf(T item)
        {
            return _items.IndexOf(item);
        }

        /// <summary>
        /// Moves an item of this list to the index; the items after it move up by one.
        /// </summary>
        public void SetIndexOf(T item, int index)
        {
            _items.Remove(item);
            _items.Insert(index, item);
            UpdateSiblingOrder();
        }

        /// <summary>
        /// Removes items from the end, or adds items, until the list holds size items.
        /// </summary>
        public void SetSize(int size)
        {
            while (_items.Count > size)
            {
                RemoveAt(_items.Count - 1);
            }

            while (_items.Count < size)
            {
                Add(false);
            }
        }

        public void Sort(Comparison<T> comparison)
        {
            _items.Sort(comparison);
            UpdateSiblingOrder();
        }

        /// <summary>
        /// Gives every item back to the lifetime manager.
        /// </summary>
        public void Clear()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                _lifetime.Release(_items[i]);
            }

            _items.Clear();
        }

        public void UpdateListLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_content);
        }

        public List<T>.Enumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Puts the items first among the content's children, in list order; children that are
        /// not in the list (idle pooled items, decoration) follow them.
        /// </summary>
        private void UpdateSiblingOrder()
        {
            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].transform.SetSiblingIndex(i);
            }
        }
    }
}
