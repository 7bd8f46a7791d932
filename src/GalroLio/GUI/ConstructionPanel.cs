/*
 * Builds and drives the construction menu: a filterable list of buildable items with category
 * tabs, plus a switch between place, demolish and move modes. Initialize wires up the IControl
 * controller, the list, the name and category filters and the selection. It must run before
 * UpdateConstructionPossibilities, which rebuilds every item and category toggle from a
 * possibilities state while keeping the prior selection and the last used category. Choices the
 * user makes go out to the controller through OnSelectionChanged and ConstructionModeToggled. The
 * controller pushes mode changes back in through ChangeModeTo* and ClearSelection, and the static
 * LastUsedCategory is shared by every panel instance and survives each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class ConstructionPanel : GUIPanel
    {
        /// <summary>
        /// Cost data for one list item. As filled by ConstructionPanelController.GetCost, cost is
        /// already scaled by the tuning price factor, and missingMaterials stays null when the
        /// buildable has no property entry.
        /// </summary>
        public class BuildableCost
        {
            public int cost;
            public int upkeep;
            public Assets.MaterialAmount[] requiredMaterials;
            public Assets.MaterialAmount[] missingMaterials;
        }

        /// <summary>
        /// Game-side callbacks the panel depends on: the Set* methods switch the construction mode
        /// and the Get* methods supply the display data read while the list is rebuilt.
        /// ConstructionPanelController implements it.
        /// </summary>
        public interface IControl
        {
            void SetNoMode();
            void SetBuildable(ushort id);
            void SetConveyor(ushort buildableId, uint entityId);
            void SetDeconstructMode();
            void SetMoveMode();
            void SetWorkplace(ushort id);

            BuildableCost GetCost(ushort objId);
            void GetObjectNameAndIconFromBuildableId(ushort id, out string name, out Sprite icon, out int categoryID);
            void GetCategoryNameAndIconFromCategoryId(int categoryID, out string categoryName, out Sprite categoryIcon);
            string GetModelAssetIDFromBuildableId(ushort id);
            string GetTooltipForBuildableId(ushort id);

            ConstructionType GetConstructionTypeFromBuildableId(ushort id);

            int GetOrderInCategory(ushort buildableID);
        }

        [Header("Construction Panel")]
        public ConstructionPanel_Item ConstructionPanel_Item_Prefab;

        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private TMP_InputField _searchField;
        [SerializeField]
        private GUIToggle_CategoryStyle _toggleCategoriesPrefab;
        [SerializeField]
        private RectTransform _categoryToggleContent;
        [SerializeField]
        private GUIToggleGroup _categoryToggleGroup;

        private IControl _controller;
        private Assets.GameDB _gameDB;
        private GUIList<ConstructionPanel_Item> _list;
        private GUIStringItemFilter _nameFilter;
        private GUIIDItemFilter _categoryFilter;
        private GUISelection<ConstructionPanel_Item> _selection;
        private List<GUIToggle_CategoryStyle> _categoryToggles = new List<GUIToggle_CategoryStyle>();

        [SerializeField]
        private ConstructionPanel_ModeToggle _modeToggle;
        [SerializeField]
        private GameObject _listArea;
        [SerializeField]
        private GameObject _hintArea;
        [SerializeField]
        private TextMeshProUGUI _hintText;

        /// <summary>
        /// Category toggle chosen most recently, kept static so every panel instance and each
        /// rebuild can reopen it. -1 means none has been chosen yet, in which case the rebuild
        /// picks the default category.
        /// </summary>
        private static int LastUsedCategory = -1;


        public override string GetPanelName()
        {
            return global::Utilities.Localization.Localizer.Instance["LBL_Construction"];
        }


        public void Initialize(IControl controller, Assets.GameDB gameDB)
        {
            _controller = controller;
            _gameDB = gameDB;

            // List entries are parented to the scroll view's content, the same view that
            // CategoryChanged scrolls back to the top.
            _list = new GUIList<ConstructionPanel_Item>(_scrollRect.content,
                Utilities.Lifetime.Pooled(ConstructionPanel_Item_Prefab));
            _nameFilter = new GUIStringItemFilter();
            _categoryFilter = new GUIIDItemFilter();
            _selection = new GUISelection<ConstructionPanel_Item>();
            // Only user-driven selection changes reach OnSelectionChanged. The rebuild and
            // ClearSelection call SetSelection with fireUserEvent false.
            _selection.SelectionChangedByUserInput += OnSelectionChanged;

            // text field callback
            _searchField.onValueChanged.AddListener(_nameFilter.SetFilter);
            // Focusing the search box brackets typing with StartTextInput and EndTextInput.
            _searchField.onSelect.AddListener(text => StartTextInput());
            _searchField.onDeselect.AddListener(text => EndTextInput());

            _modeToggle.Initialize();
            // Both handlers run on each mode toggle: first the controller is told to switch mode,
            // then ShowModePanel swaps the list and hint areas.
            _modeToggle.OnToggleConstructionMode += this.ConstructionModeToggled;
            _modeToggle.OnToggleConstructionMode += this.ShowModePanel;
        }


        public void UpdateConstructionPossibilities(engineflats.ConstructionPossibilitiesState constructionPossibilities)
        {
            // The selection is captured before the list is cleared, because clearing discards the
            // item that Current refers to. An ID of 0 here means there is nothing to restore.
            ushort selectedConstructionIDBeforeUpdate = 0;
            ConstructionType selectedConstructionTypeBeforeUpdate = ConstructionType.Buildable;
            if (_selection.Current != null)
            {
                selectedConstructionIDBeforeUpdate = _selection.Current.ConstructionID;
                selectedConstructionTypeBeforeUpdate = _selection.Current.Type;
            }

            // Items are unregistered from the selection before the list is cleared, and the old
            // category toggles are destroyed, so the loop below starts from empty.
            _selection.UnregisterAllInList(_list);
            this._list.Clear();
            this.ClearCategoryToggles();

            // Collects each distinct category ID seen, so a category gets one toggle however many
            // items it holds.
            HashSet<int> availableCategories = new HashSet<int>();

            // add every possible building to the construction mode data panel
            for (int i = 0; i < constructionPossibilities.PossibleBuildablesLength; i++)
            {
                ushort objectID = constructionPossibilities.PossibleBuildables(i);

                // Checked before any other lookup, so a hidden buildable adds neither an item nor
                // its category.
                if (this.SkipPreorderDLC(_controller.GetModelAssetIDFromBuildableId(objectID)))
                {
                    continue;
                }

                string objName = string.Empty;
                int categoryID = -1;
                Sprite iconSprite = null;
                Color imgBackgroundColor = Color.white;
                this._controller.GetObjectNameAndIconFromBuildableId(objectID, out objName,
                    out iconSprite, out categoryID);
                BuildableCost cost = _controller.GetCost(objectID);
                string tooltip = _controller.GetTooltipForBuildableId(objectID);
                //create a new construction entry for the list
                ConstructionPanel_Item newItem = _list.Add();
                newItem.Initialize(objectID, _controller.GetConstructionTypeFromBuildableId(objectID));

                // Names are upper-cased for display, and the icon background colour is always
                // white here.
                newItem.WithName(objName.ToUpper()).WithIcon(iconSprite, imgBackgroundColor)
                    .WithCategory((int)categoryID).WithCost(cost.cost)
                    .WithUpkeep(cost.upkeep).WithMaterials(cost.requiredMaterials, cost.missingMaterials)
                    .WithOrderInCategory(this._controller.GetOrderInCategory(objectID)).WithTooltip(tooltip);
                // Each item is registered with both filters and the selection, so either the
                // search text or the active category can hide it, and clicks on it reach
                // OnSelectionChanged.
                _nameFilter.Register(newItem);
                _categoryFilter.Register(newItem);
                _selection.Register(newItem);

                // An unknown buildable reports category -1, which is added like any other ID.
                availableCategories.Add(categoryID);
            }
            // Sorts descending by OrderInCategory: items with orders 5, 1 and 3 end up as 5, 3, 1.
            _list.Sort((item1, item2) => item2.OrderInCategory.CompareTo(item1.OrderInCategory));

            var sortedCategories = (availableCategories).ToList<int>();
            // Categories are sorted by descending Order, but each toggle is then moved to be the
            // first sibling, so the on-screen order comes out ascending. Example: Orders 3, 1, 2
            // sort to 3, 2, 1; inserting each at the front leaves the row as 1, 2, 3, and the last
            // array entry (isLast) becomes the first toggle.
            sortedCategories.Sort((id1, id2) => GetBuildableCategoryOrder(id2).CompareTo(GetBuildableCategoryOrder(id1)));

            bool restoreCategoryAtEnd = false;
            // The default is the last array entry, which is the category with the lowest Order and
            // is shown first.
            int indexToRestore = sortedCategories.Count - 1;
            for (int i = 0; i < sortedCategories.Count; i++)
            {
                GUIToggle_CategoryStyle newCategoryToggle = UnityEngine.Object.Instantiate(_toggleCategoriesPrefab, this._categoryToggleContent);

                // Init GUIToggle from scratch
                GUIToggle guiToggle = newCategoryToggle.GetComponent<GUIToggle>();
                guiToggle.Group = this._categoryToggleGroup;

                newCategoryToggle.transform.SetAsFirstSibling();
            
                Sprite icon = null;
                string name = string.Empty;
                //are we at the end of the array?
                bool isLast = i == (sortedCategories.Count -1);
                _controller.GetCategoryNameAndIconFromCategoryId(sortedCategories[i], out name, out icon);

                newCategoryToggle.Initialize(sortedCategories[i], name, isLast, 
                    icon, this.CategoryChanged);
                this._categoryToggles.Add(newCategoryToggle);

                // If the remembered category is still present, its index replaces the default.
                if (sortedCategories[i] == ConstructionPanel.LastUsedCategory)
                {
                    restoreCategoryAtEnd = true;
                    indexToRestore = i;
                }
            }            

            // With no items or no toggles, no category is activated and the previous selection is
            // not restored.
            if (this._categoryToggles.Count == 0 || _list.Count == 0)
            {
                return;
            }
            // A toggle is activated either when no category was ever used (-1, so the default
            // index applies) or when the remembered one was found. If a remembered category has
            // vanished, no toggle is switched on and the category filter keeps its previous value.
            if (restoreCategoryAtEnd && ConstructionPanel.LastUsedCategory != -1
                || ConstructionPanel.LastUsedCategory == -1)
            {
                if (indexToRestore < 0)
                {
                    indexToRestore = 0;
                }
                this._categoryToggles[indexToRestore].SetActiveState(true);
                // CategoryChanged is called directly to apply the filter, clear the search text,
                // store the category and scroll to the top.
                this.CategoryChanged((uint)sortedCategories[indexToRestore]);
            }

            // reselect last selected construction item if there is any and set it to the list
            if (selectedConstructionIDBeforeUpdate > 0)
            {
                // A match needs both the ID and the type. If the item no longer exists,
                // FindConstructionItem returns null and the selection ends up cleared.
                ConstructionPanel_Item itemToSelect = FindConstructionItem(selectedConstructionIDBeforeUpdate, selectedConstructionTypeBeforeUpdate);
                _selection.SetSelection(itemToSelect, fireUserEvent: false);
            }
        }

        /// <summary>
        /// Hides one specific model asset ID unless DLLInterface.HasPreorderDLC reports the
        /// pre-order content; every other ID passes.
        /// </summary>
        private bool SkipPreorderDLC(string modelAssetID)
        {
            // Pre Order DLC
            if(modelAssetID == "deco/bld_fountain_fish" && DLLInterface.HasPreorderDLC() == false)
            {
                return true;
            }

            return false;
        }

        private void ClearCategoryToggles()
        {
            if (this._categoryToggles.Count > 0)
            {
                for (int i = 0; i < this._categoryToggles.Count; i++)
                {
                    UnityEngine.Object.Destroy(this._categoryToggles[i].gameObject);
                }
                this._categoryToggles.Clear();
            }
        }

        /// <summary>
        /// Shared callback for every category toggle and for the restore step in
        /// UpdateConstructionPossibilities.
        /// </summary>
        private void CategoryChanged(uint pCategoryID)
        {
            this._categoryFilter.SetFilter(pCategoryID);
            // Setting the text fires the search field's onValueChanged, which also resets the name
            // filter, so switching category always starts with an empty search.
            this._searchField.text = string.Empty;
            ConstructionPanel.LastUsedCategory = (int)pCategoryID;
            // set scrolblview to top position again
            this._scrollRect.verticalScrollbar.value = 1;
        }

        /// <summary>
        /// Looks up the category's Order in the game database category table. The ID is cast to
        /// ushort for the lookup, so -1 becomes 65535.
        /// </summary>
        private int GetBuildableCategoryOrder(int categoryID)
        {
            Assets.BuildableCategory category = _gameDB.BuildableCategories.Find((ushort)categoryID);
            return category.Order;
        }

        /// <summary>
        /// Called by the controller once no mode is active. The selection is dropped with
        /// fireUserEvent false.
        /// </summary>
        public void ClearSelection()
        {
            _selection.SetSelection(null, fireUserEvent: false);
        }

        /// <summary>
        /// Handler for user-driven selection. A null new selection is ignored, and clicking the
        /// already selected item again switches the controller to no mode. Otherwise the item's
        /// type picks the controller call, and conveyors start with entity ID 0.
        /// </summary>
        public void OnSelectionChanged(ConstructionPanel_Item oldSelection, ConstructionPanel_Item newSelection)
        {
            if(newSelection == null)
            {
                return;
            }
            //reselect == deselect
            if (oldSelection == newSelection)
            {
                this._controller.SetNoMode();
                return;
            }

            switch (newSelection.Type)
            {
                case ConstructionType.Buildable:
                    this._controller.SetBuildable(newSelection.ConstructionID);
                    break;
                case ConstructionType.Conveyor:
                    this._controller.SetConveyor(newSelection.ConstructionID, 0u);
                    break;
                case ConstructionType.Workplace:
                    this._controller.SetWorkplace(newSelection.ConstructionID);
                    break;
            }
        }


        /// <summary>
        /// Place maps to SetNoMode, so choosing place ends any active build or tool state. Modes
        /// not listed here do nothing.
        /// </summary>
        private void ConstructionModeToggled(ConstructionPanel_ModeToggle.ConstructionModes mode)
        {
            switch (mode)
            {
                case ConstructionPanel_ModeToggle.ConstructionModes.place:
                    this._controller.SetNoMode();
                    break;
                case ConstructionPanel_ModeToggle.ConstructionModes.demolish:
                    this._controller.SetDeconstructMode();
                    break;
                case ConstructionPanel_ModeToggle.ConstructionModes.move:
                    this._controller.SetMoveMode();
                    break;
            }
        }


        /// <summary>
        /// Place shows the item list, while demolish and move hide it and show a localized hint
        /// instead. Other modes change nothing.
        /// </summary>
        private void ShowModePanel(ConstructionPanel_ModeToggle.ConstructionModes mode)
        {
            switch (mode)
            {
                case ConstructionPanel_ModeToggle.ConstructionModes.place:
                    this._listArea.SetActive(true);
                    this._hintArea.SetActive(false);
                    break;
                case ConstructionPanel_ModeToggle.ConstructionModes.demolish:
                    this._listArea.SetActive(false);
                    this._hintArea.SetActive(true);
                    this._hintText.text = global::Utilities.Localization.Localizer.Instance["CON_HintDemolish"];
                    break;
                case ConstructionPanel_ModeToggle.ConstructionModes.move:
                    this._listArea.SetActive(false);
                    this._hintArea.SetActive(true);
                    this._hintText.text = global::Utilities.Localization.Localizer.Instance["CON_HintMove"];
                    break;
            }
        }


        /// <summary>
        /// These mode setters are used by the controller. They write CurrentMode and update
        /// visibility through ShowModePanel only, not ConstructionModeToggled, so they make no
        /// controller call. ChangeModeToPlace does nothing while the toggle is in the nothing mode;
        /// the move and deconstruct setters return early only when already in their own mode.
        /// </summary>
        public void ChangeModeToPlace()
        {
            if(this._modeToggle.CurrentMode == ConstructionPanel_ModeToggle.ConstructionModes.nothing)
            {
                return;
            }
            this._modeToggle.CurrentMode = ConstructionPanel_ModeToggle.ConstructionModes.place;
            ShowModePanel(this._modeToggle.CurrentMode);
        }


        public void ChangeModeToMove()
        {
            if (this._modeToggle.CurrentMode == ConstructionPanel_ModeToggle.ConstructionModes.move)
            {
                return;
            }
            this._modeToggle.CurrentMode = ConstructionPanel_ModeToggle.ConstructionModes.move;
            ShowModePanel(this._modeToggle.CurrentMode);
        }


        public void ChangeModeToDeconstruct()
        {
            if (this._modeToggle.CurrentMode == ConstructionPanel_ModeToggle.ConstructionModes.demolish)
            {
                return;
            }
            this._modeToggle.CurrentMode = ConstructionPanel_ModeToggle.ConstructionModes.demolish;
            ShowModePanel(this._modeToggle.CurrentMode);
        }

        #region Utility Methods

        /// <summary>
        /// Linear search over the rebuilt list that returns the first item with a matching type and
        /// ID, or null if there is none.
        /// </summary>
        private ConstructionPanel_Item FindConstructionItem(ushort constructionID, ConstructionType constructionType)
        {
            for (int i = 0; i < this._list.Count; i++)
            {
                if(this._list[i].Type == constructionType && this._list[i].ConstructionID == constructionID)                
                {
                    return this._list[i];
                }
            }
            return null;
        }
        #endregion
    }
}
