using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Single selection among registered items: a click on an item selects it. Changes are
    /// reported with the old and the new selection, either of which may be null:
    /// SelectionChangedByUserInput for clicks and SetSelection calls that count as user input,
    /// SelectionChanged for the other SetSelection calls.
    /// </summary>
    public class GUISelection<T> where T : class, IGUISelectable<T>
    {
        private readonly bool _allowMultiSelect;
        private readonly bool _rightClickSelection;
        private readonly HashSet<T> _registered = new HashSet<T>();

        public T Current { get; private set; }

        public event Action<T, T> SelectionChanged;
        public event Action<T, T> SelectionChangedByUserInput;

        /// <summary>
        /// Clicks on the selected item select it again, and right clicks select too.
        /// </summary>
        public GUISelection() : this(true, true)
        {
        }

        /// <summary>
        /// allowMultiSelect: a click on the item already selected selects it once more and is
        /// reported again (old and new selection are then the same item); without it such a click
        /// is ignored. rightClickSelection: right clicks select as well as left clicks.
        /// </summary>
        public GUISelection(bool allowMultiSelect, bool rightClickSelection)
        {
            _allowMultiSelect = allowMultiSelect;
            _rightClickSelection = rightClickSelection;
        }

        /// <summary>
        /// Registering an item twice has no further effect, so an item reused from a pool can be
        /// registered again without unregistering it first.
        /// </summary>
        public void Register(T item)
        {
            if (_registered.Add(item))
            {
                item.OnPointerClick += OnItemClicked;
            }
        }

        /// <summary>
        /// Unregistering the selected item deselects it and leaves nothing selected, without
        /// raising an event.
        /// </summary>
        public void Unregister(T item)
        {
            if (_registered.Remove(item))
            {
                item.OnPointerClick -= OnItemClicked;
            }

            if (item != null && item == Current)
            {
                Current = null;
                item.OnDeselect();
            }
        }

        public void UnregisterAllInList<TItem>(GUIList<TItem> list) where TItem : Component, T
        {
            for (int i = 0; i < list.Count; i++)
            {
                Unregister(list[i]);
            }
        }

        /// <summary>
        /// Items of the list that are not of type T are skipped.
        /// </summary>
        public void UnregisterAllInList(GUIList list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                T item = list.GetItem<T>(i);

                if (item != null)
                {
                    Unregister(item);
                }
            }
        }

        /// <summary>
        /// Selects the item (null selects nothing) and raises SelectionChangedByUserInput, or
        /// SelectionChanged when fireUserEvent is false. The event is raised even when the item
        /// was already selected.
        /// </summary>
        public void SetSelection(T item, bool fireUserEvent = true)
        {
            T oldSelection = Current;

            if (oldSelection != item)
            {
                if (oldSelection != null)
                {
                    oldSelection.OnDeselect();
                }

                Current = item;

                if (item != null)
                {
                    item.OnSelect();
                }
            }

            if (fireUserEvent)
            {
                if (SelectionChangedByUserInput != null)
                {
                    SelectionChangedByUserInput(oldSelection, item);
                }
            }
            else if (SelectionChanged != null)
            {
                SelectionChanged(oldSelection, item);
            }
        }

        /// <summary>
        /// Items report clicks without the button, so a right click is recognised by the right
        /// mouse button going up in this frame, as it does when a click is sent.
        /// </summary>
        private void OnItemClicked(T item)
        {
            if (!_rightClickSelection && Input.GetMouseButtonUp(1))
            {
                return;
            }

            if (!_allowMultiSelect && item == Current)
            {
                return;
            }

            SetSelection(item, true);
        }
    }
}
