/*
 * Shows a filterable, name-sorted list of InfoSelectionItem rows under a category header with an
 * optional Back button. Initialize must run before any other call, since it creates the selection,
 * the pooled row list and the text filter. Each added row is registered with both the selection
 * and the filter, and Clear and RemoveItem unregister it before the row goes back to the list.
 * Typing in the search field reapplies the filter and refreshes the layout.
 */
using System;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class InfoSelectionList : MonoBehaviour
    {
        private GUIList<InfoSelectionItem> _list;
        [SerializeField] private RectTransform _listContentRect;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private InfoSelectionItem _bluebrintListItemPrefab;

        [SerializeField] private TMP_InputField _searchField;
        private GUIStringItemFilter _filter;

        [Header("Category Display")]
        [SerializeField] private GUIButtonBase _back;
        [SerializeField] private Image _canGoBack;
        [SerializeField] private TMP_Text _categoryName;

        public GUISelection<InfoSelectionItem> Selection { get; private set; }
        public UnityEvent OnClickBack { get { return _back.OnClick; } }

        public InfoSelectionList() { }

        public void Initialize()
        {
            Selection = new GUISelection<InfoSelectionItem>(false, false);
            _list = new GUIList<InfoSelectionItem>(_listContentRect, Lifetime.Pooled(_bluebrintListItemPrefab));

            _filter = new GUIStringItemFilter();

            _searchField.onValueChanged.AddListener((string searchString) =>
            {
                _filter.SetFilter(searchString);
                _list.UpdateListLayout();
            });
        }

        public void SetCategory(string categoryName, bool canGoBack = true)
        {
            _canGoBack.enabled = canGoBack;
            _categoryName.text = categoryName;
            _back.interactable = canGoBack;
        }

        public void AddItem(string name, InfoItemIdentifier id,
            Sprite icon = null, Sprite extraIcon = null)
        {
            // The insert index is found before the row is added, so the search covers only
            // existing rows. Trace: with rows Iron and Tin, adding Gold makes the search return 0;
            // the row is appended at index 2 and then moved to 0.
            var idx = FindIndexFor(name);
            var item = _list.Add(false)
                .WithText(name)
                .WithCustomID(id)
                .WithIcon(icon)
                .WithExtraIcon(extraIcon);

            if (idx < _list.Count)
            {
                _list.SetIndexOf(item, idx);
            }

            Selection.Register(item);
            _filter.Register(item);
        }

        public void AddItem(InfoItem info)
        {
            AddItem(info.Name, info.Id, info.Icon);
        }

        public void ResetScrollPosition()
        {
            // 1 is the top of a vertical ScrollRect.
            _scrollRect.verticalNormalizedPosition = 1;
            
        }


        /// <summary>
        /// Binary search over rows kept sorted by ItemName with ordinal CompareTo. Returns where
        /// name would go; on an equal name it returns the index of the matching row.
        /// </summary>
        private int FindIndexFor(string name)
        {
            var high = _list.Count;
            int low = 0;

            // Rows before low compare less than name and rows from high on compare greater; when
            // the two meet, low is the insert position.
            while (low != high)
            {
                var mid = (low + high) / 2;
                var comp = name.CompareTo(_list[mid].ItemName);
                if (comp == 0)
                {
                    return mid;
                }
                else if(comp < 0)
                {
                    high = mid;
                }
                else if(comp > 0)
                {
                    low = mid + 1;
                }
            }

            return low;
        }

        public void RemoveItem(InfoItemIdentifier id)
        {
            // A missing ID leaves the list unchanged.
            var item = FindByID(id);
            if(item != null)
            {
                _filter.Unregister(item);
                Selection.Unregister(item);
                _list.Remove(item);
            }
        }

        public void Clear()
        {
            for (int i = 0; i < _list.Count; i++)
            {
                _filter.Unregister(_list[i]);
                Selection.Unregister(_list[i]);
            }

            _list.Clear();
        }

        /// <summary>
        /// A linear scan that returns the first row whose ID equals id, or null.
        /// </summary>
        public InfoSelectionItem FindByID(InfoItemIdentifier id)
        {
            for (int i =0; i < _list.Count; i++)
            {
                if (_list[i].CustomID.Equals(id))
                {
                    return _list[i];
                }
            }

            return null;
        }

        public InfoSelectionItem GetFirstItemInList()
        {
            if(_list.Count > 0 && (_list[0]) != null)
                return _list[0];
            else
                return null;
        }
    }
}
