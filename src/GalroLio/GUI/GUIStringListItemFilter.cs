using System;
using System.Collections.Generic;

namespace GalroLio.GUI
{
    /// <summary>
    /// Filter by a list of allowed strings (IDs): an item passes only when its string is in the
    /// list, so an empty list hides every item.
    /// </summary>
    public class GUIStringListItemFilter
    {
        private event Action<FilterMethod<string>> _filterChangedInternal;

        private readonly HashSet<string> _filter = new HashSet<string>();

        /// <summary>
        /// A new item is filtered at once against the current list.
        /// </summary>
        public void Register(IGUIFilterable<string> filterable)
        {
            _filterChangedInternal += filterable.OnFilterChanged;
            filterable.OnFilterChanged(FilterItemByString);
        }

        /// <summary>
        /// Replaces the allowed strings and tells all registered items.
        /// </summary>
        public void SetFilter(string[] filter)
        {
            _filter.Clear();
            _filter.UnionWith(filter);
            NotifyFilterChanged();
        }

        /// <summary>
        /// Allows these strings as well and tells all registered items.
        /// </summary>
        public void AddToFilter(string[] filter)
        {
            _filter.UnionWith(filter);
            NotifyFilterChanged();
        }

        public bool Contains(string filteredString)
        {
            return filteredString != null && _filter.Contains(filteredString);
        }

        private void NotifyFilterChanged()
        {
            if (_filterChangedInternal != null)
            {
                _filterChangedInternal(FilterItemByString);
            }
        }

        private bool FilterItemByString(string filteredString)
        {
            return Contains(filteredString);
        }
    }
}
