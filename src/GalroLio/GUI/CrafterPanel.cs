/*
 * A crafting panel that lists the modules a crafter can make, the selected module's inputs and
 * output, an amount slider and a progress bar. It acts only through an IControl given to
 * SetController. Server state arrives in two parts: UpdateCrafterState sets the selected module,
 * timing, mode and possible modules, and UpdateCapabilitiesState sets how many of each module can
 * be crafted. Each part rebuilds the module rows and works out the slider range and button again.
 * For an automatic crafter, InitializePanel swaps in input and output inventory bags,
 * UpdateInventory writes a hint, and DoUpdate moves the progress bar while the current time lies
 * inside the craft window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GalroLio.GUI;
using Utilities.Localization;
using GalroLio.Assets;
using TMPro;
using FlatBuffers;
using GalroLio.Utilities;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class CrafterPanel : GUIPanel
    {
        [SerializeField] private CrafterModuleListItem _crafterModuleListItemPrefab;
        [SerializeField] private RectTransform _crafterModuleListParent;
        [SerializeField] private CraftingItem _craftingItemPrefab;
        [SerializeField] private RectTransform _inputMaterialsParent;
        [SerializeField] private RectTransform _outputMaterialsParent;
        [SerializeField] private GUIToggle _hasMaterialsFilterToggle;
        [SerializeField] private SettingSlider _amountSlider;
        [SerializeField] private GUIButton _craftButton;
        [SerializeField] private GameObject _craftingProgress;
        [SerializeField] private GameObject _chooseOutputHint;
        [SerializeField] private GUIButton _cancelCraftingButton;

        [SerializeField] private UITheme _theme;
        [SerializeField] private TMP_Text _craftingActionButtonLabel;
        [SerializeField] private TMP_Text _craftingTimeButtonLabel;

        [SerializeField] private RenameRecolorWidgetSpawner _renameRecolorWidgetSpawner;

        [Header("Automatic crafter")]
        [SerializeField] private InventoryBag _inputInventory;
        [SerializeField] private InventoryBag _outputInventory;
        [SerializeField] private InventorySlot _inventorySlotPrefab;
        [SerializeField] private RectTransform _manualCraftingArea;
        [SerializeField] private RectTransform _automaticCraftingArea;
        [SerializeField] private RectTransform _automaticCraftingInfoArea;
        [SerializeField] private RectTransform _automaticCraftingProgressArea;

        /// <summary>
        /// Static, so shared by every panel; UpdateInventory copies one of them into the automatic
        /// crafter info text.
        /// </summary>
        public static string INFO_INPUT_MATS_NEEDED;
        public static string INFO_OUTPUT_NOT_EMPTY;

        /// <summary>
        /// Pairs a module id with its craft duration in seconds, as received from the crafter
        /// state.
        /// </summary>
        private struct ModuleDuration
        {
            public float Duration;
            public ushort ModuleID;
        }

        /// <summary>
        /// Server times compared against _controller.GetTime to decide whether crafting is running.
        /// </summary>
        private float _craftStartTime;
        private float _craftDuration;

        private engineflats.CrafterMode _crafterMode;
        /// <summary>
        /// A ModuleID of 0 means no module is selected; Duration is the selected module's time per
        /// batch, or 0 if it is not among the possible modules.
        /// </summary>
        private ModuleDuration _selected = new ModuleDuration() { Duration = 0f, ModuleID = 0 };

        private GUISelection<CrafterModuleListItem> _selection;
        private GUIList<CrafterModuleListItem> _crafterModuleList;

        /// <summary>
        /// Sorted by module comparison; row i of _crafterModuleList is built from entry i, and its
        /// ModuleIndex stores i.
        /// </summary>
        private List<ModuleDuration> _moduleDurations = new List<ModuleDuration>();
        /// <summary>
        /// Module id to craftable amount; a module missing from the map counts as not craftable.
        /// </summary>
        private Dictionary<ushort, ushort> _craftingCapabilities = new Dictionary<ushort, ushort>();

        private GUIList<CraftingItem> _inputItemList;
        private GUIList<CraftingItem> _outputItemList;

        private RenameRecolorWidget _renameRecolorWidget;

        private ProgressBar _progressBar;
        private TMP_Text _automaticCraftingInfoText;

        public interface IControl
        {
            float GetTime();
            void SwitchSelectedModule(ushort moduleID);
            void StartCrafting(byte amount);
            void StopCrafting();

            bool IsMaterialAmountInPlayerInventory(MaterialAmount materialAmount);
            int AmountCraftableFromPlayersInventory(MaterialAmount materialAmount);
            bool IsSpaceForMaterialAmountInPlayerInventory(MaterialAmount materialAmount);
            string GetEntityName();
            void SendEntityName(string newName);
        }

        public GameDB GameDB
        {
            get; private set;
        }

        public void InitializePanel(GameDB gameDB, uint entityID, SessionManager session, bool automaticCrafter)
        {
            GameDB = gameDB;

            // This reads _controller now and binds its StopCrafting, so SetController must be
            // called first; a later SetController does not change this listener.
            _cancelCraftingButton.OnClick.AddListener(_controller.StopCrafting);

            _craftButton.OnClick.AddListener(StartCrafting);
            _crafterModuleList = new GUIList<CrafterModuleListItem>(_crafterModuleListParent, Lifetime.Pooled(_crafterModuleListItemPrefab));
            _inputItemList = new GUIList<CraftingItem>(_inputMaterialsParent, Lifetime.Pooled(_craftingItemPrefab));
            _outputItemList = new GUIList<CraftingItem>(_outputMaterialsParent, Lifetime.Pooled(_craftingItemPrefab));

            _selection = new GUISelection<CrafterModuleListItem>(true, false);
            _selection.SelectionChangedByUserInput += OnSelectionChanged;

            _hasMaterialsFilterToggle.onValueChanged.AddListener(MaterialFilterToggled);
            // Start range of 1 to 32; InteractableOptions later replaces it with the range allowed
            // by capabilities.
            _amountSlider.Initialize(Localizer.Instance["G_amount"], 1, 32, 1, 1.0f, 1, "F0", string.Empty);

            if (_renameRecolorWidgetSpawner != null)
            {
                _renameRecolorWidget = _renameRecolorWidgetSpawner.Initialize(this, entityID, session, _controller.SendEntityName);
                _renameRecolorWidget.SetName(_controller.GetEntityName());
            }

            if (automaticCrafter == true)
            {
                // Both bags use the same inventory: the input bag shows slots that accept items
                // and the output bag shows those that do not.
                _inputInventory.Initialize(_inventorySlotPrefab, (InventorySlotData slot) => { return slot.CanPut; });
                _outputInventory.Initialize(_inventorySlotPrefab, (InventorySlotData slot) => { return !slot.CanPut; });

                _automaticCraftingArea.gameObject.SetActive(true);
                _manualCraftingArea.gameObject.SetActive(false);

                _automaticCraftingInfoText = _automaticCraftingInfoArea.gameObject.GetComponentInChildrenWithInactive<TMP_Text>();
                // Points _craftingProgress at the automatic progress area, so the ProgressBar
                // found below and DisplayCraftingProgress use that area.
                _craftingProgress = _automaticCraftingProgressArea.gameObject;
            }

            _progressBar = _craftingProgress.GetComponentInChildrenWithInactive<ProgressBar>();
        }

        private void MaterialFilterToggled(bool isOn, GUIToggle.ToggleReason reason)
        {
            // Walks the rows by index into _moduleDurations, relying on the two lists having the
            // same order; rows with a capability entry always show, and the rest hide while the
            // filter is on.
            for (int i = 0; i < _crafterModuleList.Count; ++i)
            {
                ushort craftAmount = 0;
                Module module = GameDB.Modules[_moduleDurations[i].ModuleID];
                if (_craftingCapabilities.TryGetValue(module.ID, out craftAmount))
                {
                    _crafterModuleList[i].gameObject.SetActive(true);
                }
                else
                {
                    _crafterModuleList[i].gameObject.SetActive(!_hasMaterialsFilterToggle.isOn);
                }
            }
        }

        public void ChangeSliderAmount(float amount)
        {
            _amountSlider.SetSliderValue(amount);
        }

        private IControl _controller;
        public void SetController(IControl controller)
        {
            _controller = controller;
        }

        public void OnSelectionChanged(CrafterModuleListItem oldSelection, CrafterModuleListItem newSelection)
        {
            if (newSelection == null)
            {
                // we jump right into the case when oldSelection get's disposed while hovered
                return;
            }
            // ModuleIndex maps the row back to its sorted entry; only the controller is told, and
            // _selected is not changed here.
            _controller.SwitchSelectedModule(_moduleDurations[newSelection.ModuleIndex].ModuleID);
        }

        private void StartCrafting()
        {
            // The slider is capped by maxBatches, which is limited to byte.MaxValue, so the byte
            // cast does not wrap.
            _controller.StartCrafting((byte)_amountSlider.IntSliderValue);
        }

        public override string GetPanelName()
        {
            return Localizer.Instance["TITLE_Crafting"];
        }

        public void UpdateCrafterState(engineflats.CrafterState state)
        {
            _selected.ModuleID = state.SelectedModule;
            // Duration is reset first and filled only if the selected id turns up among the
            // possible modules below.
            _selected.Duration = 0;
            _craftStartTime = state.StartTime;
            _craftDuration = state.Duration;
            _crafterMode = state.CurrentMode;

            _moduleDurations.Clear();
            for (int i = 0; i < state.PossibleModulesLength; ++i)
            {
                engineflats.ModuleCraftingDuration craftDur = (state.PossibleModules(i)).Value;
                ModuleDuration modDur = new ModuleDuration()
                {
                    ModuleID = craftDur.ModuleID,
                    Duration = craftDur.Duration,
                };

                _moduleDurations.Add(modDur);

                if (modDur.ModuleID == _selected.ModuleID)
                {
                    _selected.Duration = modDur.Duration;
                }
            }

            // Sorting happens after the selected duration is found and before the rows are built,
            // because the row order sets each row's ModuleIndex.
            _moduleDurations.Sort((modDur1, modDur2) =>
            {
                Module mod1 = GameDB.Modules[modDur1.ModuleID];
                Module mod2 = GameDB.Modules[modDur2.ModuleID];

                return mod1.CompareTo(mod2);
            });

            updateModuleList();

            bool selectionMade = _selected.ModuleID != 0;

            _chooseOutputHint.SetActive(!selectionMade);
            _inputItemList.Clear();
            _outputItemList.Clear();

            // Accent at full opacity marks inputs the player lacks and an output with no room in
            // the inventory.
            var darkColor = _theme.Accent;
            darkColor.a = 1;

            if (!selectionMade)
            {
                InteractableOptions(false, false);
            }
            else
            {
                var selectedModule = GameDB.Modules[_selected.ModuleID];
                UpdateCraftOptions(selectedModule);

                for (int i = 0; i < selectedModule.InputMaterials.Length; ++i)
                {
                    var item = _inputItemList.Add();
                    // Each input row turns black when the player's inventory holds the required
                    // amount, else dark.
                    var color = _controller.IsMaterialAmountInPlayerInventory(selectedModule.InputMaterials[i]) ? _theme.Black : darkColor;

                    string tooltip = selectedModule.InputMaterials[i].Material.Name;
                    Module module = GameDB.MaterialModules.Find(selectedModule.InputMaterials[i].Material.ID);

                    // A Find result with ID above 0 means the material is itself a module, so the
                    // module tooltip is shown with a duration of 0; otherwise the plain material
                    // tooltip is used.
                    if (module.ID > 0)
                    {
                        tooltip = AssetUtility.GetModuleTooltip(module, 0);
                    }
                    else
                    {
                        tooltip = AssetUtility.GetMaterialTooltip(selectedModule.InputMaterials[i].Material);
                    }
                    item.
                        WithAmount((int)selectedModule.InputMaterials[i].Amount, true).
                        WithMaterialSprite(selectedModule.InputMaterials[i].Material.Icon).
                        WithTooltip(tooltip).
                        WithColor(color);
                }

                // One output row for the selected module's product and its per-batch output
                // amount.
                var material = new MaterialAmount(selectedModule.Material, selectedModule.OutputAmount);

                var outputColor = _controller.IsSpaceForMaterialAmountInPlayerInventory(material) ? _theme.Black : darkColor;
                var item2 = _outputItemList.Add();
                item2.
                    WithAmount(selectedModule.OutputAmount, true).
                    WithMaterialSprite(selectedModule.Material.Icon).
                    WithTooltip(selectedModule.Material.Name).
                    WithColor(outputColor);
            }
        }

        public void InteractableOptions(bool interactable, bool crafting, int maxBatches = 0)
        {
            _amountSlider.Interactable = interactable;
            _craftButton.interactable = interactable;

            // While crafting, the slider and button are only disabled, and the slider range is
            // left as it was.
            if (crafting == true)
            {
                return;
            }

            if (interactable == true)
            {
                // The disabled form passes 0 where this form passes 1; with the default maxBatches
                // of 0 both ends of the range are 0.
                _amountSlider.Initialize(Localizer.Instance["G_amount"], 1, maxBatches, 1, 1.0f, 1, "F0", string.Empty);
            }
            else
            {
                _amountSlider.Initialize(Localizer.Instance["G_amount"], 0, maxBatches, 1, 1.0f, 0, "F0", string.Empty);
            }
        }

        public void UpdateCraftOptions(Module selectedModule)
        {
            int maxBatches = int.MaxValue;

            if (_craftingCapabilities.ContainsKey(selectedModule.ID))
            {
                // Capability counts items, so batches are items divided by output per batch with
                // integer division: 70 items at 4 per batch gives 17, and 1000 at 1 per batch is
                // capped to 255.
                maxBatches = Math.Min(_craftingCapabilities[selectedModule.ID] / selectedModule.OutputAmount, byte.MaxValue);
            }
            else
            {
                // Without a capability entry the module cannot be crafted, so the slider and
                // button end up disabled.
                maxBatches = 0;
            }

            bool crafting = _crafterMode == engineflats.CrafterMode.Crafting;
            // Crafting also disables the options, even when batches are available.
            bool interactable = maxBatches > 0 && !crafting;

            InteractableOptions(interactable, crafting, maxBatches);
            DisplayCraftingProgress(crafting);
            // interactable already excludes crafting, so this passes the same value as
            // interactable.
            UpdateCraftButton(interactable && !crafting);
        }

        public void UpdateCraftButton(bool interactable)
        {
            if (interactable == true)
            {
                _craftingActionButtonLabel.text = Localizer.Instance["BTN_Start_Crafting"];
                // Total time is the per-batch duration times the slider value, e.g. 2.5 s × 4
                // shows "10s".
                _craftingTimeButtonLabel.text = "<sprite=\"icons_common\" name=\"wait\"> " + _selected.Duration * _amountSlider.IntSliderValue + "s";
            }
            else
            {
                _craftingActionButtonLabel.text = Localizer.Instance["BTN_Crafting_not_possible"];
                _craftingTimeButtonLabel.text = string.Empty;
            }
        }

        public void DisplayCraftingProgress(bool display)
        {
            // The craft button and info area are hidden while the progress view is shown, and the
            // reverse.
            _craftButton.gameObject.SetActive(!display);
            _automaticCraftingInfoArea.gameObject.SetActive(!display);
            _craftingProgress.SetActive(display);
        }

        public void UpdateCapabilitiesState(engineflats.CraftingCapabilitiesState state)
        {
            _craftingCapabilities.Clear();
            for (int i = 0; i < state.CanCraftModuleTypesLength; ++i)
            {
                engineflats.ModuleAmount moduleAmount = state.CanCraftModuleTypes(i).Value;
                // If the same module id appears twice, the later amount overwrites the earlier
                // one.
                _craftingCapabilities[moduleAmount.ModuleID] = moduleAmount.Amount;
            }

            // Rows are rebuilt so their badges and filter visibility use the new amounts.
            updateModuleList();

            if (_selected.ModuleID != 0)
            {
                var selectedModule = GameDB.Modules[_selected.ModuleID];
                UpdateCraftOptions(selectedModule);
            }
            else
            {
                InteractableOptions(false, false);
            }
        }

        private void updateModuleList()
        {
            // Clear then rebuild; rows come from a pool, so every setting a row needs is applied
            // again below.
            _crafterModuleList.Clear();
            for (int i = 0; i < _moduleDurations.Count; ++i)
            {
                var module = GameDB.Modules[_moduleDurations[i].ModuleID];
                var duration = _moduleDurations[i].Duration;
                var moduleItem = _crafterModuleList.Add().
                    WithModuleIndex((byte)i).
                    WithImage(module.Icon).
                    WithTooltip(AssetUtility.GetModuleTooltip(module, duration));

                ushort craftAmount = 0;

                if (_craftingCapabilities.TryGetValue(module.ID, out craftAmount))
                {
                    moduleItem.WithBottomRightAmount(craftAmount);
                }
                else
                {
                    // A module with no capability entry hides while the filter is on and shows a 0
                    // badge.
                    moduleItem.gameObject.SetActive(!_hasMaterialsFilterToggle.isOn);
                    moduleItem.WithBottomRightAmount(0);
                }

                // Rows are tinted white and registered for selection only while the crafter is
                // idle, so nothing can be selected during crafting; the selected module's row is
                // marked before registration without counting as user input.
                if (_crafterMode == engineflats.CrafterMode.Idle)
                {
                    moduleItem.WithImageColor(Color.white);
                    if (_moduleDurations[i].ModuleID == _selected.ModuleID)
                    {
                        _selection.SetSelection(moduleItem, false);
                    }
                    _selection.Register(moduleItem);
                }
            }
        }

        public void UpdateInventory(IInventory invInventory)
        {
            _inputInventory.UpdateState(invInventory);
            _outputInventory.UpdateState(invInventory);

            _automaticCraftingInfoText.text = string.Empty;
            // Any slots at all are needed before the last one can be read as output.
            if (invInventory.GetNumSlots() > 0)
            {
                // The last slot is the output slot.
                InventorySlotData outputData = invInventory.GetData(invInventory.GetNumSlots() - 1);
                // Output not empty takes priority; otherwise any input slot below its maximum
                // shows the materials hint, and with every input full and output empty the text
                // stays empty.
                if (outputData.Amount > 0)
                {
                    _automaticCraftingInfoText.text = INFO_OUTPUT_NOT_EMPTY;
                }
                else
                {
                    // Check if there are still free input slots
                    for (int i = 0; i < invInventory.GetNumSlots() - 1; ++i)
                    {
                        InventorySlotData inputData = invInventory.GetData(i);
                        if (inputData.Amount != inputData.MaxAmount)
                        {
                            _automaticCraftingInfoText.text = INFO_INPUT_MATS_NEEDED;
                            break;
                        }
                    }
                }
            }
        }

        public override void DoUpdate()
        {
            // Outside the craft window the progress bar is left at its last value.
            if (IsCrafting == false)
            {
                return;
            }

            // Elapsed is measured on the controller's clock from the server start time.
            var elapsed = _controller.GetTime() - _craftStartTime;
            _progressBar.SetTime(elapsed, _craftDuration);
        }

        private bool IsCrafting
        {
            // True only when start and duration are positive and start ≤ now < start + duration;
            // e.g. start 100 and duration 30 is active from 100 up to, but not including, 130.
            get { return
                    _craftStartTime > 0 &&
                    _craftDuration > 0 &&
                    _craftStartTime <= (_controller.GetTime()) &&
                    (_craftStartTime + _craftDuration) > (_controller.GetTime());
            }
        }
    }
}
