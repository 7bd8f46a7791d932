using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
	public class GUIIDItemFilter
	{
		/// <summary>
		/// Items get the filter method rather than the filter list, so they always test against the
		/// current array when invoked.
		/// </summary>
		public delegate void FilterChangedEvent(FilterMethod<uint> method);
		public event FilterChangedEvent FilterChanged;
		private event FilterChangedEvent _filterChangedInternal;

		private uint[] _filterArray = new uint[0];

		// Some items may be registered or unregistered while the filter is operating.
		// Therefore subscribe/unsubscribe receivers via these methods, so the filter
		// won't be modified during iteration
		public void Register(IGUIFilterable<uint> filterable)
		{
			_filterChangedInternal += filterable.OnFilterChanged;
			// A new item is filtered at once against the current array, so it appears or hides
			// correctly without waiting for the next SetFilter.
			filterable.OnFilterChanged(FilterItemByID);
		}

		public void Unregister(IGUIFilterable<uint> filterable)
		{
			_filterChangedInternal -= filterable.OnFilterChanged;
		}

		/// <summary>
		/// All registered items will be informed about a filter change.
		/// Call this method to start filtering by some custom ID.
		/// </summary>
		public void SetFilter(uint[] filterArray)
		{
			// The array is kept by reference, not copied, so later edits to it change filtering
			// without a new notification.
			_filterArray = filterArray;

			if (_filterChangedInternal != null)
			{
				_filterChangedInternal(FilterItemByID);
			}

			if (FilterChanged != null)
			{
				FilterChanged(FilterItemByID);
			}
		}

		/// <summary>
		/// Filters by a single ID.
		/// </summary>
		public void SetFilter(uint filterID)
		{
			SetFilter(new uint[] { filterID });
		}

		/// <summary>
		/// An empty filter lets everything through; otherwise ID 0 never passes, so items without
		/// an ID are hidden whenever a filter is active.
		/// </summary>
		private bool FilterItemByID(uint filteredID)
		{
			if (_filterArray.Length == 0)
			{
				return true;
			}

			if (filteredID == 0)
			{
				return false;
			}

			for (int i = 0; i < _filterArray.Length; i++)
			{
				if (_filterArray[i] == filteredID)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Only items carrying an IGUIFilterable&lt;uint&gt; component are unregistered; others are
		/// skipped.
		/// </summary>
		public void RemoveAllItemsInListFromFilter(GUIList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				IGUIFilterable<uint> filterableItem = list.GetItem<IGUIFilterable<uint>>(i);

				if (filterableItem == null) continue;

				Unregister(filterableItem);
			}
		}

		public void RemoveAllItemsInListFromFilter<T>(GUIList<T> list) where T : Component, IGUIFilterable<uint>
		{
			for (int i = 0; i < list.Count; i++)
			{
				T filterableItem = list[i];

				if(filterableItem != null)
				{
					Unregister(filterableItem);
				}
			}
		}

		public void RemoveAllItemsInListFromFilter<T>(List<T> list) where T : IGUIFilterable<uint>
		{
			for (int i = 0; i < list.Count; i++)
			{
				T filterableItem = list[i];

				if (filterableItem != null)
				{
					Unregister(filterableItem);
				}
			}
		}
	}
}
