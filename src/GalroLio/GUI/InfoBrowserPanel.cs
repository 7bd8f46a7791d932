/*
 * Lets the user browse blueprints and crafting materials. The entry list first shows categories. A
 * pick there refills the list with that category's items, and a pick among those shows the item in
 * the blueprint or material area. Initialize_Impl must run before SetControl, which builds the
 * list filler, the history stack and the Cancel input handler and pushes that handler; Close_Impl
 * pops the handler and unhooks the filler from the control's collections. Related items opened
 * from an area are pushed onto the history, each earlier step gets a breadcrumb button, and Back,
 * Cancel or a breadcrumb returns to an earlier entry.
 */
using DarkTonic.MasterAudio;
using GalroLio.Assets;
using GalroLio.Utilities;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class InfoBrowserPanel : GUIPanel, IInfoSelectionSetter
    {
        public enum InfoListType
        {
            Overview,
            Blueprints,
            Materials,
            Modules
        }

        [Header("Info Browser: Entry List")]
        [SerializeField] private InfoSelectionList _selectionList;

        [Header("Info Browser: Selection Info")]
        [SerializeField] private InfoBrowserBlueprintArea _blueprintArea;
        [SerializeField] private InfoBrowserMaterialArea _materialArea;

        [Header("Info Browser: History")]
        [SerializeField] private RectTransform _historyListContainer;
        [SerializeField] private GUIButtonTint _historyItem;
        [SerializeField] private GUIButtonBase _historyBackButton;
        
        /// <summary>
        /// Set by SetControl and cleared to null by Close_Impl; the methods that read it assume
        /// SetControl has run.
        /// </summary>
        private IControl _control;
        private ListFiller _listFiller;
        private GUIList<GUIButtonTint> _historyList;
        /// <summary>
        /// The bottom entry is the item picked in the list and each ShowRelatedItem adds one on
        /// top; undo never pops below one entry. _historyList holds one breadcrumb button per entry
        /// under the top, so while both are in step its count is one less than the stack's.
        /// </summary>
        private Stack<InfoItem> _history;
        private HistoryUndoInput _inputHandler;

        public InfoBrowserPanel()
        {
        }

        public override string GetPanelName()
        {
            return Localizer.Instance["TITLE_InfoBrowser"];
        }

        protected override void Initialize_Impl(GameAssetDB assetDB)
        {
            _selectionList.Initialize();
            _blueprintArea.Initialize();
            _materialArea.Initialize();
        }

        /// <summary>
        /// Subscribed only while the list shows the items of one category. A pick from the list
        /// starts a new trail, so the breadcrumbs and the stack are both emptied before the new
        /// item becomes the first entry; a null pick clears both detail areas.
        /// </summary>
        private void OnSelectionChanged(InfoSelectionItem oldSel, InfoSelectionItem newSel)
        {
            _historyList.Clear();
            _history.Clear();

            if (newSel != null)
            {
                UpdateSelection(newSel.CustomID);
            }
            else
            {
                UpdateSelection(InfoItemIdentifier.Invalid);
            }
        }

        /// <summary>
        /// Shows the item for id in exactly one of the two areas, or in neither for an invalid id
        /// or a missing blueprint, and pushes it on the history when recordHistory is true. Undo
        /// paths pass false because the item they show is already the top of the stack.
        /// </summary>
        private void UpdateSelection(InfoItemIdentifier id, bool recordHistory = true)
        {
            if (id.IsInvalid)
            {
                _blueprintArea.Deactivate();
                _materialArea.Deactivate();
            }
            else if (id.Type == InfoItemIdentifier.ItemType.Blueprint)
            {
                // A blueprint no longer in AvailableBlueprints is shown like an invalid selection.
                var index = _control.AvailableBlueprints.FindIndexByID(id.BlueprintID);
                if (index < 0 || index >= _control.AvailableBlueprints.Count)
                {
                    _blueprintArea.Deactivate();
                    _materialArea.Deactivate();
                }
                else
                {
                    var bp = _control.AvailableBlueprints[index];
                    _blueprintArea.Activate(this, bp);
                    _materialArea.Deactivate();

                    if (recordHistory)
                    {
                        _history.Push(InfoItem.MakeBlueprint(bp));
                    }
                }
            }
            else if (id.Type == InfoItemIdentifier.ItemType.Material)
            {
                _blueprintArea.Deactivate();
                _materialArea.Activate(this, _control, id.MaterialID);

                // The material is looked up in the game database only to give the history entry
                // its name and icon.
                if (recordHistory)
                    _history.Push(InfoItem.MakeMaterial(_control.GetGameDB().Materials.Find(id.MaterialID)));
            }

            // Back stays disabled while only the bottom entry remains, matching CanUndoHistory.
            _historyBackButton.interactable = _history.Count > 1;
            _selectionList.ResetScrollPosition();
        }

        /// <summary>
        /// Reverses SetControl: removes the Cancel handler from input, hides both areas and stops
        /// ListFiller from listening to the control's collections before dropping the control.
        /// </summary>
        protected override void Close_Impl()
        {
            _control.PopInputHandler(_inputHandler);
            _blueprintArea.Deactivate();
            _materialArea.Deactivate();

            _listFiller.Close();

            _control = null;
        }

        /// <summary>
        /// Order matters: ListFiller must exist before CategoryGoBack fills the overview, and
        /// _history must exist before UpdateSelection reads its count. The initial UpdateSelection
        /// hides both areas and disables Back, since the stack is empty.
        /// </summary>
        public void SetControl(IControl control)
        {
            _control = control;

            _listFiller = new ListFiller(_control.AvailableBlueprints, _control.AvailableMaterials, _selectionList);
            _historyList = new GUIList<GUIButtonTint>(_historyListContainer, Lifetime.Pooled(_historyItem));
            _history = new Stack<InfoItem>();
            _inputHandler = new HistoryUndoInput(this);

            control.PushInputHandler(_inputHandler);

            CategoryGoBack();
            UpdateSelection(InfoItemIdentifier.Invalid);

            _selectionList.OnClickBack.AddListener(CategoryGoBack);

            _historyBackButton.OnClick.AddListener(UndoHistory);
        }

        /// <summary>
        /// Returns the entry list to the category overview and swaps the user-selection handler, so
        /// the next pick is read as a category by SelectCategory rather than as an item.
        /// </summary>
        public void CategoryGoBack()
        {
            _listFiller.ShowOverview();
            _selectionList.Selection.SelectionChangedByUserInput -= OnSelectionChanged;
            _selectionList.Selection.SelectionChangedByUserInput += SelectCategory;
        }

        /// <summary>
        /// Steps back one entry. Trace: with stack [A, B] and one button showing A, Pop leaves [A],
        /// the button is removed and A is shown without being pushed again.
        /// </summary>
        public void UndoHistory()
        {
            if (!CanUndoHistory())
                return;

            _history.Pop();

            // Undoing a local click is removing the top button.
            _historyList.RemoveAt(_historyList.Count - 1);

            UpdateSelection(_history.Peek().Id, false);
        }

        /// <summary>
        /// Restores the stack to index + 1 entries and the breadcrumbs to index buttons, so button
        /// k returns to the entry whose icon it shows. Trace: with stack [A, B, C] and buttons
        /// showing A and B, clicking button 0 leaves no buttons and stack [A], then shows A.
        /// </summary>
        public void UndoHistoryUntil(int index)
        {
            if (!CanUndoHistory())
                return;

            _historyList.SetSize(index);

            while (_history.Count > index + 1)
            {
                _history.Pop();
            }

            UpdateSelection(_history.Peek().Id, false);
        }

        /// <summary>
        /// The bottom entry is never popped, so undo needs at least two entries.
        /// </summary>
        private bool CanUndoHistory() { return _history.Count > 1; }

        /// <summary>
        /// Overview rows carry a blueprint-typed ID for the blueprints entry and, for each material
        /// category, a material-typed ID whose MaterialID holds the MaterialType value; only the ID
        /// type is read here to tell them apart. Null picks and Category-typed IDs are ignored and
        /// leave this handler subscribed.
        /// </summary>
        private void SelectCategory(InfoSelectionItem prev, InfoSelectionItem next)
        {
            if (next == null || next.CustomID.Type == InfoItemIdentifier.ItemType.Category)
                return;

            // Once a category is chosen, later picks select items until CategoryGoBack swaps the
            // handlers back.
            _selectionList.Selection.SelectionChangedByUserInput -= SelectCategory;
            _selectionList.Selection.SelectionChangedByUserInput += OnSelectionChanged;

            if (next.CustomID.Type == InfoItemIdentifier.ItemType.Blueprint)
            {
                _listFiller.ShowBlueprints();
            }
            else
            {
                // The cast recovers the MaterialType that ShowOverview packed into the ID.
                _listFiller.ShowMaterials((MaterialType)next.CustomID.MaterialID);
            }
        }

        /// <summary>
        /// Called by the detail areas, which receive this panel in Activate. Before the new item is
        /// pushed, a breadcrumb button is added for the current top entry, showing its icon and
        /// bound to its own index, so clicking it returns there through UndoHistoryUntil.
        /// </summary>
        void IInfoSelectionSetter.ShowRelatedItem(InfoItemIdentifier id)
        {
            GUIButtonTint go = _historyList.Add(false);
            ((Image)go.targetGraphic).sprite = _history.Peek().Icon;

            // Buttons come from a pool, so listeners left from an earlier use are cleared first.
            go.OnClick.RemoveAllListeners();
            // The index is copied into a local so the lambda keeps this button's position instead
            // of reading the count when clicked.
            var untoTo = _historyList.Count - 1;
            go.OnClick.AddListener(() =>
            {
                UndoHistoryUntil(untoTo);
            });

            UpdateSelection(id);
        }

        /// <summary>
        /// Supplied by the panel's owner through SetControl. It provides the observed collections
        /// that ListFiller mirrors, the game database used for material lookups, and the input
        /// stack that the undo handler joins while the panel is open.
        /// </summary>
        public interface IControl
        {
            ModelContainer<BlueprintModel> AvailableBlueprints { get; }
            ObservedList<CraftingMaterial> AvailableMaterials { get; }
            ObservedList<Module> AvailableModules { get; }

            GameDB GetGameDB();

            void PopInputHandler(HistoryUndoInput inputHandler);
            void PushInputHandler(HistoryUndoInput inputHandler);
        }

        /// <summary>
        /// Input receiver pushed while the panel is open; it maps the Cancel action to one history
        /// step back.
        /// </summary>
        public class HistoryUndoInput : IInputReceiver
        {
            private InfoBrowserPanel _panel;

            public HistoryUndoInput(InfoBrowserPanel panel)
            {
                _panel = panel;
            }

            bool IInputReceiver.BlocksState(InputState state)
            {
                return false;
            }

            bool IInputReceiver.HandleInputAction(InputAction action)
            {
                // Any other action, or Cancel with nothing to undo, returns false and is reported
                // as not handled.
                if (action != InputAction.Cancel)
                    return false;

                if (!_panel.CanUndoHistory())
                    return false;

                _panel.UndoHistory();
                return true;
            }

            void IInputReceiver.HandleStateChange(InputStateData state)
            {
            }

            void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
            {
            }

            void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
            {
            }
        }

        /// <summary>
        /// Mirrors the control's blueprint and material collections into name-sorted InfoItem
        /// lists, one for blueprints and one per MaterialType, and fills the entry list from them
        /// on request. It subscribes in its constructor and unsubscribes only in Close. Collection
        /// changes update the backing lists; removals also take the row out of the shown list,
        /// while additions reach it on the next fill.
        /// </summary>
        private class ListFiller : ICollectionObserver<CraftingMaterial>
        {
            private readonly InfoSelectionList _selectionList;
            private readonly ModelContainer<BlueprintModel> _blueprints;
            private readonly ObservedList<CraftingMaterial> _materials;
            private readonly ObservedValue<InfoItemIdentifier> _selection;

            /// <summary>
            /// Keyed by the MaterialType value as uint; a list is created on the first material of
            /// its category.
            /// </summary>
            private UintDictionary<CategoryList> _materialItems;
            private List<InfoItem> _blueprintItems;

            private class CategoryList : List<InfoItem>
            {
                /// <summary>
                /// Stored so ShowOverview can label the entry from the list alone.
                /// </summary>
                public MaterialType Category;
            }

            public ListFiller(ModelContainer<BlueprintModel> blueprints, ObservedList<CraftingMaterial> materials, InfoSelectionList selectionList)
            {
                _blueprints = blueprints;
                _materials = materials;
                _selectionList = selectionList;

                _blueprintItems = new List<InfoItem>();
                _materialItems = new UintDictionary<CategoryList>(16);

                blueprints.ModelAdded += OnBlueprintAdded;
                blueprints.ModelRemoved += OnBlueprintRemoved;
                blueprints.ModelUpdated += OnBlueprintUpdated;

                materials.AddObserver(this);

                RebuildList();
            }

            public void ShowBlueprints()
            {
                ShowList(_blueprintItems);
                _selectionList.SetCategory(Localizer.Instance["G_Blueprints"]);
            }

            /// <summary>
            /// The header shows the enum name, and the rows are replaced only when a list exists
            /// for the category.
            /// </summary>
            public void ShowMaterials(MaterialType category)
            {
                _selectionList.SetCategory(category.ToString());
                if (_materialItems.TryGet((uint)category, out var list))
                {
                    ShowList(list);
                }
            }

            /// <summary>
            /// Clears the shown rows and re-adds every entry; InfoSelectionList.AddItem places each
            /// row by name itself.
            /// </summary>
            public void ShowList(List<InfoItem> list)
            {
                _selectionList.Clear();

                foreach (var entry in list)
                {
                    _selectionList.AddItem(entry);
                }

                _selectionList.ResetScrollPosition();
            }

            /// <summary>
            /// Lists the blueprints entry first when any blueprint exists. It then lists one entry
            /// per material category in ascending MaterialType order, since keys from 0 up to the
            /// dictionary's capacity are probed in turn.
            /// </summary>
            public void ShowOverview()
            {
                _selectionList.Clear();

                if (_blueprintItems.Count > 0)
                    _selectionList.AddItem(Localizer.Instance["G_Blueprints"], InfoItemIdentifier.MakeBlueprint(1));


                for(uint i = 0; i < _materialItems.Capacity; i++)
                {
                    if (!_materialItems.TryGet(i, out CategoryList list))
                        continue;

                    _selectionList.AddItem(list.Category.ToString(), InfoItemIdentifier.MakeMaterial((ushort)list.Category));
                }

                // Passing false disables Back, since the overview is the top level.
                _selectionList.SetCategory(Localizer.Instance["G_Categories"], false);
                _selectionList.ResetScrollPosition();
            }

            /// <summary>
            /// Undoes every subscription made in the constructor.
            /// </summary>
            public void Close()
            {
                _materials.RemoveObserver(this);
                _blueprints.ModelAdded -= OnBlueprintAdded;
                _blueprints.ModelRemoved -= OnBlueprintRemoved;
                _blueprints.ModelUpdated -= OnBlueprintUpdated;
            }

            private void AddBlueprint(BlueprintModel bp)
            {
                _blueprintItems.Add(InfoItem.MakeBlueprint(bp));
            }

            /// <summary>
            /// Appends without sorting; callers sort afterwards.
            /// </summary>
            private void AddMaterial(CraftingMaterial mat)
            {
                if (!_materialItems.TryGet((uint)mat.Category, out var list))
                {
                    list = new CategoryList();
                    list.Category = mat.Category;
                    _materialItems.Add((uint)mat.Category, list);
                }

                list.Add(InfoItem.MakeMaterial(mat));
            }



            /// <summary>
            /// Replaces the entry with one built from the updated model and re-sorts, since the
            /// name may have changed. The row leaves the shown list here and appears again when the
            /// blueprint list is next filled.
            /// </summary>
            private void OnBlueprintUpdated(ModelContainer<BlueprintModel> collection, BlueprintModel bp)
            {
                _selectionList.RemoveItem(InfoItemIdentifier.MakeBlueprint(bp.ID));
                _blueprintItems.RemoveAll(item => item.Id.Equals(InfoItemIdentifier.MakeBlueprint(bp.ID)));
                AddBlueprint(bp);
                _blueprintItems.Sort((a, b) => string.Compare(a.Name, b.Name));
            }

            /// <summary>
            /// Only the backing list changes; the new row appears on the next fill.
            /// </summary>
            private void OnBlueprintAdded(ModelContainer<BlueprintModel> blueprints, BlueprintModel bp)
            {
                AddBlueprint(bp);
                _blueprintItems.Sort((a, b) => string.Compare(a.Name, b.Name));
            }

            /// <summary>
            /// Removes both the shown row and the backing entry, matched by blueprint ID.
            /// </summary>
            private void OnBlueprintRemoved(ModelContainer<BlueprintModel> blueprints, BlueprintModel bp)
            {
                _selectionList.RemoveItem(InfoItemIdentifier.MakeBlueprint(bp.ID));
                _blueprintItems.RemoveAll(item => item.Id.Equals(InfoItemIdentifier.MakeBlueprint(bp.ID)));
            }






            /// <summary>
            /// Rebuilds both backing lists from the current collections and sorts each by name; the
            /// shown rows are not touched.
            /// </summary>
            private void RebuildList()
            {
                _materialItems.Clear();
                foreach (var mat in _materials)
                {
                    AddMaterial(mat);
                }

                foreach (var list in _materialItems)
                {
                    list.Sort((a, b) => string.Compare(a.Name, b.Name));
                }

                _blueprintItems.Clear();

                for (int i = 0; i < _blueprints.Count; i++)
                {
                    AddBlueprint(_blueprints[i]);
                }

                _blueprintItems.Sort((a, b) => string.Compare(a.Name, b.Name));
            }

            void ICollectionObserver<CraftingMaterial>.OnAdded(IObservedCollection<CraftingMaterial> collection, CraftingMaterial mat)
            {
                AddMaterial(mat);
                // The indexer cannot miss here, because AddMaterial has just created the
                // category's list if it was absent.
                _materialItems[(uint)mat.Category].Sort((a, b) => string.Compare(a.Name, b.Name));
            }

            /// <summary>
            /// A cleared or invalidated collection is re-read from scratch rather than patched.
            /// </summary>
            void ICollectionObserver<CraftingMaterial>.OnCleared(IObservedCollection<CraftingMaterial> collection)
            {
                RebuildList();
            }

            void ICollectionObserver<CraftingMaterial>.OnInvalidated(IObservedCollection<CraftingMaterial> collection)
            {
                RebuildList();
            }

            /// <summary>
            /// A category list is kept even when it becomes empty, so ShowOverview still offers
            /// that category.
            /// </summary>
            void ICollectionObserver<CraftingMaterial>.OnRemoved(IObservedCollection<CraftingMaterial> collection, CraftingMaterial value)
            {
                _selectionList.RemoveItem(InfoItemIdentifier.MakeMaterial(value.ID));
                if (_materialItems.TryGet((uint)value.Category, out var list))
                    list.RemoveAll(item => item.Id.Equals(InfoItemIdentifier.MakeMaterial(value.ID)));
            }
        }
    }

    /// <summary>
    /// One browsable entry made of an ID, a name and an icon. The constructor is private, so the
    /// factories are the only way to build one, and each sets the ID type to match the model it
    /// takes.
    /// </summary>
    public class InfoItem
    {
        public InfoItemIdentifier Id;
        public string Name;
        public Sprite Icon;

        private InfoItem(InfoItemIdentifier identifier, string name, Sprite icon)
        {
            Id = identifier;
            Name = name;
            Icon = icon;
        }

        public static InfoItem MakeBlueprint(uint entityID, string name, Sprite icon)
        {
            var id = InfoItemIdentifier.MakeBlueprint(entityID);
            return new InfoItem(id, name, icon);
        }

        public static InfoItem MakeBlueprint(BlueprintModel bp)
        {
            return MakeBlueprint(bp.ID, bp.Name, bp.Icon);
        }

        public static InfoItem MakeMaterial(ushort material, string name, Sprite icon)
        {
            var id = InfoItemIdentifier.MakeMaterial(material);
            return new InfoItem(id, name, icon);
        }

        public static InfoItem MakeMaterial(CraftingMaterial mat)
        {
            return MakeMaterial(mat.ID, mat.Name, mat.Icon);
        }
    }
}
