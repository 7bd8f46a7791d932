/*
 * Drives a product-assembly panel whose actions and game data all go through an IControl supplied
 * to InitializeAssemblyPanel. That call must come first, because it creates the observed current
 * blueprint, the input list and every listener. UpdateAssemblyState pushes new state into the
 * panel. It stores the timing, replaces the current blueprint (whose change handler rebuilds the
 * module list) and swaps the assemble button for the progress view. It also works out how many
 * products inventory materials and empty slots allow, and that count bounds the slider and enables
 * the button. DoUpdate then advances the progress bar each frame while the stored timing says an
 * assembly is running.
 */
using System;
using System.Collections.Generic;
using engineflats;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class AssemblyPanel : GUIPanel
    {
        /// <summary>
        /// Every query and action of the panel goes through this. GetTime must use the same clock
        /// as the start times in AssemblyState, because IsAssembling compares the two.
        /// </summary>
        public interface IControl
        {
            float GetTime();
            void StartAssembly(byte amount);
            void StopAssembly();
            void SelectBlueprint(uint blueprintID);
            BlueprintModel GetBlueprintModel(uint blueprintID);
            int GetMaterialAmountInPlayerInventory(ushort materialID);
            int EmptySlotsInPlayerInventory();
            string GetEntityName();
            void SendEntityName(string newName);
        }

        [Header("Selection")]
        [SerializeField] private BlueprintSelection _blueprintSelection;
        [SerializeField] private Image _productImg;

        [Header("Manual Assembly")]
        [SerializeField] private SettingSlider _amountSlider;
        [SerializeField] private GameObject _assemblyProgress;
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private GUIButton _assembleButton;
        [SerializeField] private GUIButton _cancelButton;

        [Header("Additional Indicators")]
        [SerializeField] private TextMeshProUGUI _productNameLabel;
        [SerializeField] private TextMeshProUGUI _assembleActionButtonLabel;
        [SerializeField] private TextMeshProUGUI _assembleTimeButtonLabel;

        [Header("Modules Preview")]
        [SerializeField] private CraftingItem _craftingItemPrefab;
        [SerializeField] private RectTransform _inputMaterialsParent;
        private GUIList<CraftingItem> _inputItemList;

        [SerializeField] private RenameRecolorWidgetSpawner _renameRecolorWidgetSpawner;
        private RenameRecolorWidget _renameRecolorWidget;

        //Clamping slider values
        private int _numOfAssembliesPossible;

        private IControl _control;
        /// <summary>
        /// Both come from the last AssemblyState. A zero in either makes IsAssembling false.
        /// </summary>
        private float _assemblyStartTime;
        private float _assemblyDuration;

        //Current Data
        private ObservedValue<BlueprintModel> _currentBlueprint;
        private AssemblyMode _mode;

        /// <summary>
        /// True only while the current time lies in [start, start + duration). With start 10 and
        /// duration 5 it is true from 10 until just before 15. It ignores _mode, so the progress
        /// bar stops at the end even before new state arrives.
        /// </summary>
        private bool IsAssembling
        {
            get
            {
                return _assemblyStartTime > 0 && _assemblyDuration > 0 && _assemblyStartTime <= _control.GetTime() && _assemblyStartTime + _assemblyDuration > _control.GetTime();
            }
        }

        private void StartAssembling()
        {
            // The panel does not check here whether assembly is possible. The button's
            // interactable flag, set in UpdateAssemblyState, gates the click.
            _control.StartAssembly((byte)_amountSlider.IntSliderValue);
        }

        /// <summary>
        /// The slider handler is removed before it is added, so a repeated call leaves one slider
        /// subscription.
        /// </summary>
        public void InitializeAssemblyPanel(IControl control, GameAssetDB assetDB, uint entityID, SessionManager session)
        {
            _control = control;
            _currentBlueprint = new ObservedValue<BlueprintModel>(null);
            _currentBlueprint.ValueChanged += OnCurrentBlueprintChanged;
            _assembleButton.OnClick.AddListener(StartAssembling);
            _cancelButton.OnClick.AddListener(_control.StopAssembly);

            _blueprintSelection.Initialize(_assetCollection);
            // Picking a blueprint only asks the control. The panel's own current blueprint changes
            // when the control pushes state back through UpdateAssemblyState.
            _blueprintSelection.BlueprintSelected += (id) => _control.SelectBlueprint(id);

            _amountSlider.OnSettingIsChanging -= SliderAmountChanged;
            _amountSlider.OnSettingIsChanging += SliderAmountChanged;
            // This range lasts only until UpdateAssemblyState reinitializes the slider with the
            // bound it computes from the inventory.
            _amountSlider.Initialize(Localizer.Instance["G_amount"], 1f, 32f, 1, 1f, 1f, "F0");

            // The rename widget is optional. Without a spawner, _renameRecolorWidget stays null.
            if (_renameRecolorWidgetSpawner != null)
            {
                _renameRecolorWidget = _renameRecolorWidgetSpawner.Initialize(this, entityID, session, _control.SendEntityName);
                _renameRecolorWidget.SetName(_control.GetEntityName());
            }

            _inputItemList = new GUIList<CraftingItem>(_inputMaterialsParent, _craftingItemPrefab.Pooled());
        }

        public override string GetPanelName()
        {
            return Localizer.Instance["TITLE_Product_Assembly"];
        }

        public void ChangeSliderAmount(float amount)
        {
            _amountSlider.SetSliderValue(amount);
        }

        /// <summary>
        /// While the slider moves, only the labels refresh. The time label scales with the chosen
        /// amount.
        /// </summary>
        private void SliderAmountChanged(float amount)
        {
            if (_currentBlueprint.Value != null)
            {
                UpdateButtonText();
            }
        }

        /// <summary>
        /// The blueprint is set first because its change handler rebuilds the input list shown
        /// beside the counts computed below.
        /// </summary>
        public void UpdateAssemblyState(AssemblyState state)
        {
            _assemblyStartTime = state.StartTime;
            _assemblyDuration = state.Duration;
            _currentBlueprint.Set(_control.GetBlueprintModel(state.CurrentBlueprint));
            _mode = state.CurrentMode;

            if (_mode == AssemblyMode.Assembling)
            {
                _assembleButton.gameObject.SetActive(false);
                _assemblyProgress.SetActive(true);
            }
            else
            {
                _assembleButton.gameObject.SetActive(true);
                _assemblyProgress.SetActive(false);
            }

            // int.MaxValue is the starting point for the minimum taken over materials and free
            // slots below.
            _numOfAssembliesPossible = int.MaxValue;

            if (_currentBlueprint.Value != null)
            {

                // Counts how many modules of each material one product needs, the case's among them:
                // three steel modules plus a steel case need four steel.
                Dictionary<ushort, int> materialIDTypeCountMap = new Dictionary<ushort, int>();
                for (int i = 0; i < _currentBlueprint.Value.Modules.Length; i++)
                {
                    ushort currentModuleMaterialID = _currentBlueprint.Value.Modules[i].Module.Material.ID;
                    bool hasEntry = materialIDTypeCountMap.TryGetValue(currentModuleMaterialID, out int materialCountWithCurrentType);
                    if (hasEntry)
                    {
                        materialCountWithCurrentType++;
                        materialIDTypeCountMap.AddOrUpdate(currentModuleMaterialID, materialCountWithCurrentType);
                    }
                    else
                    {
                        materialIDTypeCountMap.Add(currentModuleMaterialID, 1);
                    }
                }
                ushort caseMaterialID = _currentBlueprint.Value.CaseModule.CaseModule.Material.ID;
                // TryGetValue leaves 0 when the case's material is not yet counted, so a case of a
                // new material adds an entry of 1.
                materialIDTypeCountMap.TryGetValue(caseMaterialID, out int caseMaterialCount);
                materialIDTypeCountMap.AddOrUpdate(caseMaterialID, caseMaterialCount + 1);
                foreach (var moduleMaterialID in materialIDTypeCountMap)
                {
                    int moduleAmount = _control.GetMaterialAmountInPlayerInventory(moduleMaterialID.Key);
                    // Integer division gives how many products this material alone allows. Seven
                    // steel with four needed per product allows 1.
                    int neededModuleAmount = (moduleAmount / moduleMaterialID.Value);

                    if (neededModuleAmount < _numOfAssembliesPossible)
                    {
                        _numOfAssembliesPossible = neededModuleAmount;
                    }
                }
                // The count is also capped by empty inventory slots: 3 free slots with 5 products
                // affordable leaves 3.
                int emptySlotsInPlayerInventory = _control.EmptySlotsInPlayerInventory();
                if (emptySlotsInPlayerInventory < _numOfAssembliesPossible)
                {
                    _numOfAssembliesPossible = emptySlotsInPlayerInventory;
                }
            }
            else
            {
                // With no blueprint nothing can be assembled, which disables both the slider and
                // the button below.
                _numOfAssembliesPossible = 0;
            }

            // The slider stays locked during an assembly even when materials would allow more.
            _amountSlider.Interactable = _numOfAssembliesPossible > 0 && _mode != AssemblyMode.Assembling;
            // When nothing is possible the lower bound drops to 0, so the slider range collapses
            // to 0..0.
            _amountSlider.Initialize(Localizer.Instance["G_amount"], _numOfAssembliesPossible <= 0 ? 0 : 1, _numOfAssembliesPossible, 1, 1f, 1f, "F0");
            UpdateButtonText();

            // This depends only on the count. During an assembly the button is hidden anyway by
            // the mode switch above.
            _assembleButton.interactable = _numOfAssembliesPossible > 0;
        }

        public override void DoUpdate()
        {
            if (!IsAssembling)
            {
                return;
            }

            // The elapsed time is measured from the stored start on the control's clock.
            float currentTime = _control.GetTime() - _assemblyStartTime;
            _progressBar.SetTime(currentTime, _assemblyDuration);
        }

        public void OnBlueprintAdded(ModelContainer<BlueprintModel> container, BlueprintModel blueprint)
        {
            _blueprintSelection.OnBlueprintAdded(blueprint);
        }

        public void OnBlueprintRemoved(ModelContainer<BlueprintModel> container, BlueprintModel blueprint)
        {
            _blueprintSelection.RemoveBlueprint(blueprint);
        }

        public void OnBlueprintUpdated(ModelContainer<BlueprintModel> container, BlueprintModel blueprint)
        {
            _blueprintSelection.UpdateBlueprintModel(blueprint);
        }

        /// <summary>
        /// A null blueprint only changes the label. The icon and the input list keep what they last
        /// showed.
        /// </summary>
        public void OnCurrentBlueprintChanged(BlueprintModel blueprint)
        {
            if (blueprint != null)
            {
                UpdateOutputProduct(blueprint);
            }
            else
            {
                _productNameLabel.text = Localizer.Instance["LBL_no_product_selected"];
            }
        }

        /// <summary>
        /// Lists one row per distinct module ID, case module included, and counts repeats. It then
        /// moves the selection highlight to this blueprint.
        /// </summary>
        private void UpdateOutputProduct(BlueprintModel blueprint)
        {
            _productNameLabel.text = blueprint.Name;
            _productImg.sprite = blueprint.Icon;

            _inputItemList.Clear();
            // This groups rows by module ID, while the count in UpdateAssemblyState groups by
            // material ID.
            List<ushort> existingModules = new List<ushort>();

            for (int i = 0; i < blueprint.Modules.Length; i++)
            {
                AddModule(ref existingModules, blueprint.Modules[i].Module);
            }
            AddModule(ref existingModules, blueprint.CaseModule.CaseModule);

            _blueprintSelection.SetSelectionToBlueprintID(blueprint.ID);
        }

        /// <summary>
        /// An unseen ID adds a pooled row with amount 1, and a repeat raises that row's amount. Two
        /// identical modules give one row showing 2.
        /// </summary>
        private void AddModule(ref List<ushort> existingModules, Assets.Module module)
        {
            if (!existingModules.Contains(module.ID))
            {
                CraftingItem newCraftingItemInput = _inputItemList.Add(false);

                newCraftingItemInput.WithTooltip(AssetUtility.GetModuleTooltip(module))
                                    .WithMaterialSprite(module.Icon)
                                    .WithCustomID(module.ID)
                                    .WithAmount(1);
                existingModules.Add(module.ID);
            }
            else
            {
                CraftingItem craftingItem = FindInputItemWithID(module.ID);
                craftingItem.WithAmount(craftingItem.Amount + 1);
            }
        }

        /// <summary>
        /// Linear search by CustomID that returns null when absent. AddModule calls it only for IDs
        /// it has already listed.
        /// </summary>
        private CraftingItem FindInputItemWithID(ushort id)
        {
            for (int i = 0; i < _inputItemList.Count; i++)
            {
                if (_inputItemList[i].CustomID == id)
                {
                    return _inputItemList[i];
                }
            }
            return null;
        }

        private void UpdateButtonText()
        {
            _assembleActionButtonLabel.text = _numOfAssembliesPossible <= 0 ? Localizer.Instance["BTN_Assembly_not_possible"] : Localizer.Instance["BTN_Start_Assembly"];
            // The time label shows the stored duration times the slider amount, so a 12 s duration
            // with amount 3 shows 36 s.
            _assembleTimeButtonLabel.text = _numOfAssembliesPossible <= 0 ? string.Empty : $"<sprite=\"icons_common\" name=\"wait\"> {TimeFormatter.FromSeconds(this._assemblyDuration * _amountSlider.IntSliderValue)}s";
        }
    }
}
