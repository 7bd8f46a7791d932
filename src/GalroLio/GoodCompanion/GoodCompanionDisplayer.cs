/*
 * Shows a help-style page browser whose content comes from a JSON file read from disk during
 * Initialize. LoadCompanionJson turns each page into a list item that is registered with both the
 * selection and the string filter. The filter hides items whose ID it does not contain, and a
 * selection change lays out that page's elements in ContentParent. Each element is built from the
 * first prefab in ElementTypes whose type matches it. Pages are addressed either by string ID or
 * by their index in the JSON page array, which matches the list order because items are added in
 * that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GalroLio.GUI;
using GalroLio.Utilities;
using System.IO;
using UnityEngine.UI;
namespace GalroLio.GoodCompanion
{
    public class GoodCompanionDisplayer : MonoBehaviour
    {
        [Header("Pages Selection")]
        [SerializeField] private GoodCompanionPageItem PageItemPrefab;
        [SerializeField] private RectTransform PageItemsParent;

        /// <summary>
        /// Page items in the same order as _companionData.Pages, which is what makes the
        /// index-based methods line up.
        /// </summary>
        private GUIList<GoodCompanionPageItem> _pageList;
        private GUISelection<GoodCompanionPageItem> _pageSelection;

        [SerializeField] private ScrollRect _scrollRect;

        [Header("Page Content")]
        [SerializeField] private GoodCompanionLayout ContentParent;
        [SerializeField] private GoodCompanionElementConnection[] ElementTypes;

        private GoodCompanionData _companionData;
        private string _directory;

        private Action _newPageSelectCB;

        /// <summary>
        /// Appended to Application.dataPath, so "/../" looks for the content one folder above the
        /// data folder.
        /// </summary>
        private const string GOODCOMPAGNION_CONTENT_PATH = "/../Mods/base/goodcompanion/";
        private const string GOODCOMPAGNION_JSON_FILE = "goodcompanion.json";

        private GUIStringListItemFilter _pageFilter;

        public event Action NewPageClicked
        {
            add
            {
                _newPageSelectCB += value;
            }
            remove
            {
                _newPageSelectCB -= value;
            }
        }

        public bool IsAnyPageSelected
        {
            get 
            {
                return (_pageSelection.Current != null);
            }
        }

        public string CurrentPageId
        {
            get 
            {
                return _pageSelection.Current == null ? string.Empty : _pageSelection.Current.CustomID;
            }
        }

        public void Initialize()
        {
            // Drops any NewPageClicked listeners left over from an earlier Initialize.
            _newPageSelectCB = null;

            _pageList = new GUIList<GoodCompanionPageItem>(PageItemsParent,
                Lifetime.Pooled(PageItemPrefab, (i) => i.Initialize()));
            _pageSelection = new GUISelection<GoodCompanionPageItem>(true, false);
            _pageSelection.SelectionChanged += OnPageSelectionChanged;
            // Programmatic and user-driven selection changes are handled the same way.
            _pageSelection.SelectionChangedByUserInput += OnPageSelectionChanged;

            _pageFilter = new GUIStringListItemFilter();

            string companionJson = File.ReadAllText(Application.dataPath + GOODCOMPAGNION_CONTENT_PATH + GOODCOMPAGNION_JSON_FILE);
            LoadCompanionJson(companionJson, Application.dataPath + GOODCOMPAGNION_CONTENT_PATH);
        }

        /// <summary>
        /// An unknown ID leaves the current selection unchanged.
        /// </summary>
        public void SetPageWithID(string pageID)
        {
            var selectionItem = FindPageItemWithID(pageID);
            if (selectionItem != null)
            {
                _pageSelection.SetSelection(selectionItem);
            }
        }

        /// <summary>
        /// Reopening is deferred to the next frame, and the first page that is still active after
        /// filtering gets selected.
        /// </summary>
        public void SetFilter(string[] filteredPageIDs)
        {
            _pageFilter.SetFilter(filteredPageIDs);
            OpenFirstAvailablePageOnNextFrame();
        }

        /// <summary>
        /// Indices are positions in the page list, and any index at or beyond its count is skipped.
        /// For example, [0, 5] with three pages unlocks only the first page.
        /// </summary>
        public void UnlockPagesByIndex(byte[] pageIndices)
        {
            List<string> pageIDs = new List<string>();
            for (int i = 0; i < pageIndices.Length; ++i)
            {
                if (pageIndices[i] < _pageList.Count)
                {
                    pageIDs.Add(_pageList[pageIndices[i]].CustomID);
                }
            }

            _pageFilter.AddToFilter(pageIDs.ToArray());
        }

        /// <summary>
        /// Clearing the selection empties the content. Selecting a page marked new removes the
        /// marker and raises NewPageClicked once. If no page data matches the item's ID, nothing is
        /// redrawn.
        /// </summary>
        private void OnPageSelectionChanged(GoodCompanionPageItem oldsel, GoodCompanionPageItem newsel)
        {
            if (newsel == null)
            {
                Clear();
                return;
            }

            if (newsel.IsNew)
            {
                 newsel.IsNew = false;
                 if(_newPageSelectCB != null)
                    _newPageSelectCB.Invoke();
            }

            for (int i = 0; i < _companionData.Pages.Length; ++i)
            {
                if (_companionData.Pages[i].ID == newsel.CustomID)
                {
                    DisplayPage(_companionData.Pages[i]);
                    return;
                }
            }
        }

        private void DisplayPage(GoodCompanionPageData pageData)
        {
            Clear();

            for (int i = 0; i < pageData.Elements.Length; ++i)
            {
                var elementData = pageData.Elements[i];
                foreach(var elem in ElementTypes)
                {
                    if(elem.ElementType == elementData.Type)
                    {
                        // A file name is only prefixed when a directory was given to
                        // LoadCompanionJson.
                        if (!string.IsNullOrEmpty(elementData.File) && !string.IsNullOrEmpty(_directory) )
                        {
                            // Turns a relative file name into a path under the content directory.
                            // elementData is a copy of the page's struct, so the stored name stays
                            // relative and each display adds the prefix once.
                            elementData.File = string.Format("{0}/{1}", _directory, elementData.File);
                        }
                        var element = Instantiate(elem.ElementPrefab);
                        element.Initialize(elementData);
                        ContentParent.AddElement(element);
                        // Only the first matching type is used, and elements whose type matches no
                        // entry are skipped.
                        break;
                    }
                }
            }

            // Forces the layout to rebuild right away so the scroll content size reflects the new
            // elements within this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.content);
        }

        /// <summary>
        /// Each page title is looked up as a localization key. Items are appended to the list
        /// without clearing earlier ones.
        /// </summary>
        public void LoadCompanionJson(string jsonString, string directory)
        {
            _directory = directory;
            _companionData = GoodCompanionData.Deserialize(jsonString);
            for(int i = 0; i < _companionData.Pages.Length; ++i)
            {
                var localizedText = global::Utilities.Localization.Localizer.Instance[_companionData.Pages[i].Title];
                
                GoodCompanionPageItem pageItem = _pageList.Add()
                                                          .WithTitle(localizedText)
                                                          .WithID(_companionData.Pages[i].ID);

                _pageSelection.Register(pageItem);
                _pageFilter.Register(pageItem);
            }
        }

        private GoodCompanionPageItem FindPageItemWithID(string id)
        {
            for (int i = 0; i < _pageList.Count; ++i)
            {
                if (_pageList[i].CustomID == id)
                {
                    return _pageList[i];
                }
            }
            return null;
        }

        public void Clear()
        {
            ContentParent.ClearContent();
            // A value of 1 scrolls the view back to the top.
            _scrollRect.verticalNormalizedPosition = 1f;

            LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.content);
        }

        public void OpenFirstAvailablePageOnNextFrame()
        {
            GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(OpenFirstAvailablePage);
        }

        /// <summary>
        /// Picks the first page, in list order, whose item is active; items hidden by the filter
        /// are inactive.
        /// </summary>
        public void OpenFirstAvailablePage()
        {
            for(int i = 0; i < _pageList.Count; ++i)
            {
                if (_pageList[i].gameObject.activeSelf)
                {
                    SetPageWithID(_pageList[i].CustomID);
                    return;
                }
                
            }
           
        }

        public void SetNewPageIndicators(byte[] pageIndices)
        {
            for(int i = 0; i < pageIndices.Length; ++i)
            {
                _pageList[pageIndices[i]].IsNew = true;
            }
        }


        /// <summary>
        /// The reverse of UnlockPagesByIndex: it returns the JSON indices of the pages whose IDs
        /// the filter contains, each cast to a byte.
        /// </summary>
        public byte[] GetUnlockedIndices()
        {
            List<byte> result = new List<byte>();
            for (int i = 0; i < _companionData.Pages.Length; ++i)
            {
                if(_pageFilter.Contains(_companionData.Pages[i].ID))
                {
                    result.Add((byte)i);
                }
            }

            return result.ToArray();
        }
    }
}
