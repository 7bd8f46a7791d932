/*
 * Builds a scrollable module list, filtered by category toggles, and reports which module the user
 * picks. SetListContents rebuilds everything: one list row per placeable module and one toggle per
 * category present. It then restores the last used category and re-selects the previously selected
 * module ID. Each row stores the module ID in uint slot 1 and the category ID in slot 0, and
 * selection handling reads slot 1 back to find the Module in _currentModules. A changed selection
 * raises ModuleSelected and refreshes the ModuleInfoArea. Initialize must run before
 * SetListContents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalroLio.Assets;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    public class ModuleSelection : MonoBehaviour
    {
        [Header("Selection List")] 
        [SerializeField] private DefaultLongListItemView _listItemViewPrefab;
        [SerializeField] private GUILongScrollList _list;
        
        [Header("Module Categories")]
        [SerializeField] private GUIToggle_CategoryStyle _toggleCategoriesPrefab;
        [SerializeField] private RectTransform _categoryToggleContent;
        [SerializeField] private GUIToggleGroup _categoryToggleGroup;
        
        /// <summary>
        /// The empty default handler lets Invoke run without a null check.
        /// </summary>
        public event Action<Module> ModuleSelected = a => { };

        
        [Header("Peripherals")]
        [SerializeField] private ModuleInfoArea _moduleInfoArea;
        
        private Module[] _currentModules;
        private List<GUIToggle_CategoryStyle> _categoryToggles = new List<GUIToggle_CategoryStyle> ();
        private AssetCollection _assets;
        private GameDB _gameDB;
        /// <summary>
        /// -1 means no category has been chosen yet. CategoryChanged overwrites it, and it survives
        /// list rebuilds so the same category can be restored.
        /// </summary>
        private int _lastUsedCategory = -1;
        
        public void Initialize(AssetCollection assets, GameDB gameDB)
        {
            _assets = assets;
            _gameDB = gameDB;
            
            _list.Initialize<DefaultLongListItemView, DefaultLongListItemModel>(_listItemViewPrefab);
            _list.Selection.SelectionChangedByUserInput += OnModuleSelectionChanged;
            // Both selection events go to the same handler, so the info area and ModuleSelected
            // react to user clicks as well as to selections set from code.
            _list.Selection.SelectionChanged += OnModuleSelectionChanged;
            _moduleInfoArea.Initialize(assets, gameDB);
            _moduleInfoArea.SetModule(null);

        }
        
        public void SetListContents(Module[] selectableModules)
        {
            _currentModules = selectableModules;
            // Sorts the caller's array in place, because _currentModules holds the same reference.
            // The order comes from Module's own comparison.
            Array.Sort(_currentModules);
            _list.Clear();
            ClearCategoryToggles();

            // If nothing is selected, this stays 0 and the later SetSelection(0) matches only a
            // row whose module ID is 0.
            uint lastSelectedModule = 0;
            if (_list.Selection.Current !=  null)
            {
                _list.Selection.Current.TryGetUInt(1, out lastSelectedModule);
            }
            
            // The set removes duplicate categories, so several modules sharing a category produce
            // a single toggle.
            HashSet<uint> moduleCategories = new HashSet<uint>();
            for(int i = 0; i < _currentModules.Length; i++)
            {
                Module currentModule = _currentModules[i];

                // Modules with no grid dimensions get no row, and their category is not counted
                // unless another module uses it.
                if (currentModule.GridDimensions.Length == 0)
                    continue;
                                
                // Slot 1 holds the module ID that OnModuleSelectionChanged and SetSelection read
                // back. Slot 0 holds the category ID.
                _list.Add (
                    new DefaultLongListItemModel(2, 1, 1)
                        .WithText(currentModule.Name)
                        .WithSprite(currentModule.Icon)
                        .WithUInt(currentModule.ID, 1, true)
                        .WithUInt(currentModule.Category.ID, 0, true));

                moduleCategories.Add(currentModule.Category.ID);
            }

            var categoryList = moduleCategories.ToList();
            // Categories are ordered by their Order field. The ushort cast drops the high bits of
            // any ID above 65535.
            categoryList = categoryList.OrderBy(id => GetCategoryOrder((ushort)id)).ToList();
            bool selectedToggleFound = false;
            // Every new toggle is moved to the first sibling position, so the creation order is
            // reversed on screen. With ordered categories [A, B, C], the layout becomes C, B, A.
            // The default index 2 therefore points at C, the toggle shown first, which is also the
            // one flagged isLast.
            int selectedToggleIndex = categoryList.Count - 1;
            
            for (int i = 0; i < categoryList.Count; i++)
            {
                var moduleCategory = Instantiate(_toggleCategoriesPrefab, _categoryToggleContent);
                var toggle = moduleCategory.GetComponent<GUIToggle>();
                toggle.Group = _categoryToggleGroup;
                moduleCategory.transform.SetAsFirstSibling();

                var isLast = i == categoryList.Count - 1;
                var category = _gameDB.ModuleCategories.Find((ushort) categoryList[i]);
                moduleCategory.Initialize((int) categoryList[i], AssetUtility.GetModuleCategoryTooltip(category), isLast, category.Icon, CategoryChanged);
                _categoryToggles.Add(moduleCategory);

                if (categoryList[i] == _lastUsedCategory)
                {
                    selectedToggleFound = true;
                    selectedToggleIndex = i;
                }
            }
            
            // A toggle is activated if the remembered category is still present, or if none is
            // remembered and at least one category exists. Example: _lastUsedCategory = 5 with
            // categories [3, 7] activates nothing, and the ID filter keeps category 5.
            if (selectedToggleFound && _lastUsedCategory != -1
                || _lastUsedCategory == -1 && categoryList.Count > 0)
            {
                _categoryToggles [selectedToggleIndex].SetActiveState(true);
                // Applies the filter and stores the category as _lastUsedCategory.
                CategoryChanged (categoryList [selectedToggleIndex]);
            }

            // Runs after the category filter is applied.
            SetSelection(lastSelectedModule);
        }

        public void ResetSelection()
        {
            _list.Selection.SetSelection(null);
        }
        
        /// <summary>
        /// A missing or unreadable ID becomes 0, which resolves to null unless some module has ID
        /// 0. ModuleSelected fires only when the old or the new row maps to a module, but the info
        /// area is updated in every case.
        /// </summary>
        private void OnModuleSelectionChanged(ILongListItemModel oldSelection, ILongListItemModel newSelection)
        {
            uint oldSelectedModuleId = 0;
            uint newSelectedModuleId = 0;
            
            if (oldSelection != null)
            {
                oldSelection.TryGetUInt(1, out oldSelectedModuleId);
            }
            
            if (newSelection != null)
            {
                newSelection.TryGetUInt(1, out newSelectedModuleId);
            }

            var selectedOld = GetModuleWithID(oldSelectedModuleId);
            var selected = GetModuleWithID(newSelectedModuleId);
            
            if (selectedOld != null || selected != null)
            {
                ModuleSelected.Invoke(selected);
            }

            _moduleInfoArea.SetModule(selected);
        }

        /// <summary>
        /// The info area is set after the selection is cleared. Anything a selection-change handler
        /// displays for the cleared selection is then replaced by the picked-up module.
        /// </summary>
        public void OnModulePickedUp(Module module)
        {
            _list.Selection.SetSelection(null);
            _moduleInfoArea.SetModule(module);
        }
        
        /// <summary>
        /// Linear search over the current modules. It needs SetListContents to have run, otherwise
        /// _currentModules is null.
        /// </summary>
        private Module GetModuleWithID(uint id)
        {
            for (int i = 0; i < _currentModules.Length; i++)
            {
                if (_currentModules[i].ID == id)
                {
                    return _currentModules[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Selects the first row whose slot-1 ID equals moduleID. If no row matches, the selection
        /// is cleared.
        /// </summary>
        private void SetSelection(uint moduleID)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].TryGetUInt (1, out var id) && id == moduleID)
                {
                    _list.Selection.SetSelection(_list[i]);
                    return;
                }
            }
            
            _list.Selection.SetSelection(null);
        }
        
        
        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the old toggle objects still
        /// exist briefly after the list is emptied.
        /// </summary>
        private void ClearCategoryToggles()
        {
            if (_categoryToggles.Count > 0)
            {
                for (int i = 0; i < _categoryToggles.Count; i++)
                {
                    Destroy(_categoryToggles[i].gameObject);
                }

                _categoryToggles.Clear();
            }
        }
        
        /// <summary>
        /// Used as the toggle callback and called directly from SetListContents.
        /// </summary>
        private void CategoryChanged (uint categoryID)
        {
            _lastUsedCategory = (int)categoryID;
            _list.IDFilter.SetFilter(categoryID);
        }

        /// <summary>
        /// Supplies the sort key for the category toggles.
        /// </summary>
        private int GetCategoryOrder(ushort categoryID)
        {
            var cat = _gameDB.ModuleCategories.Find(categoryID);
            return (int) cat.Order;
        }
    }
}
