using System;

namespace GalroLio.GUI
{
    /// <summary>
    /// Search filter: an item passes when its string contains the filter text, ignoring case. An
    /// empty filter lets everything through.
    /// </summary>
    public class GUIStringItemFilter
    {
        private event Action<FilterMethod<string>> _filterChangedInternal;

        private string _filter = string.Empty;

        /// <summary>
        /// A new item is filtered at once against the current text.
        /// </summary>
        public void Register(IGUIFilterable<string> filterable)
        {
            _filterChangedInternal += filterable.OnFilterChanged;
            filterable.OnFilterChanged(FilterItemByString);
        }

        public void Unregister(IGUIFilterable<string> filterable)
        {
            _filterChangedInternal -= filterable.OnFilterChanged;
        }

        /// <summary>
        /// All registered items are told about the new filter. A null text counts as empty.
        /// </summary>
        public void SetFilter(string filter)
        {
            _filter = filter ?? string.Empty;

            if (_filterChangedInternal != null)
            {
                _filterChangedInternal(FilterItemByString);
            }
        }

        /// <summary>
        /// With a filter set, items without a string are hidden.
        /// </summary>
        private bool FilterItemByString(string filteredString)
        {
            if (_filter.Length == 0)
            {
                return true;
            }

            return filteredString != null && filteredString.IndexOf(_filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
