/*
 * Panel of a sampling station. It lists modules, each with a checkbox that allows it for sampling,
 * up to MAX_ALLOWED_MODULES. It also lets the player select one module and start manual sampling
 * of a chosen amount, with a progress bar while sampling runs. All actions go out through
 * IControl; the resulting state comes back through UpdateModuleList and UpdateSamplingState. Those
 * calls refresh the checkboxes, the allowed count, the button labels and the slider. Initialize
 * must be called first, and DoUpdate moves the progress bar only while the current time is inside
 * the sampling window.
 */
using DG.Tweening;
using engineflats;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
#pragma warning disable CS0414, CS0169, CS0618
    [GUIElement(Type = ElementType.Panel)]
    public class SamplingPanel : GUIPanel
    {
        /// <summary>
        /// The panel reaches game logic only through this interface. It supplies time, starts and
        /// stops sampling, queries inventory, changes the allowed modules and reads or writes the
        /// entity name.
        /// </summary>
        public interface IControl
        {
            float GetTime();


            void StartSampling(ushort moduleID, byte amount);
            void StopSampling();

            int GetMaxSampleableAmoutFromPlayerInventory(ushort moduleID);
            void AllowModuleForSampling(ushort moduleID);
            void DisallowModuleForSampling(ushort moduleID);

            string GetEntityName();
            void SendEntityName(string newName);
        }

        [Header("Sampling Panel")]
        [SerializeField] private UITheme _theme;

        [Header("Module List")]
        [SerializeField] private ModuleSamplingListItem _listItemPrefab;
        [SerializeField] private RectTransform _moduleListContentRect;
        [SerializeField] private TMPro.TMP_Text _allowedModulesIndicatorLabel;
        [SerializeField] private Image _allowedModulesIndicator;
        [SerializeField] private Color _defaultIndicatorColor;
        [SerializeField] private TMPro.TMP_Text _buttonActionLabel;
        [SerializeField] private TMPro.TMP_Text _buttonTimeLabel;

        private GUIList<ModuleSamplingListItem> _moduleList;
        private GUISelection<ModuleSamplingListItem> _selection;

        /// <summary>
        /// Set by UpdateSamplingState. OnAllowedModuleChanged uses it to decide whether to shake
        /// the indicator.
        /// </summary>
        private bool _maxAllowedModulesReached;

        [SerializeField] private SamplingCurrentSelectionInfo _currentSelection;

        [Header("Manual Sampling")]
        [SerializeField] private SettingSlider _amountSlider;
        [SerializeField] private GUIButton _sampleButton;
        [SerializeField] private GUIButton _cancelButton;
        [SerializeField] private GameObject _samplingProgress;
        [SerializeField] private ProgressBar _progressBar;

        private const float SAMPLING_DURATION = 5f;
        private const ushort MAX_ALLOWED_MODULES = 5;


        [SerializeField]
        private RenameRecolorWidgetSpawner _renameRecolorWidgetSpawner;
        private RenameRecolorWidget _renameRecolorWidget;

        

        IControl _control;

        float _samplingStartTime;
        float _samplingDuration;

        private int _maxSampleableAmount;
        SamplingStationMode _mode;

        /// <summary>
        /// Reused buffer of allowed module IDs, cleared and refilled on each state update.
        /// </summary>
        List<uint> _allowedModuleHelperList = new List<uint>();

        /// <summary>
        /// True only while a run is in progress. With start 100 and duration 10, times from 100 up
        /// to but not including 110 count. A start time or duration of 0 means no run.
        /// </summary>
        private bool IsSurveying
        {
            get
            {
                return _samplingStartTime > 0
                    && _samplingDuration > 0
                    && _samplingStartTime <= _control.GetTime()
                    && _samplingStartTime + _samplingDuration > _control.GetTime();
            }
        }

        public void Initialize(IControl control, uint entityID, SessionManager session)
        {
            _control = control;

            _moduleList = new GUIList<ModuleSamplingListItem>(_moduleListContentRect, Lifetime.Pooled(_listItemPrefab,
                item =>
                {
                    item.Initialize();
                }));

            _selection = new GUISelection<ModuleSamplingListItem>(false, false);
            _selection.SelectionChangedByUserInput += OnModuleSelectionChanged;

            _sampleButton.OnClick.AddListener(StartSampling);
            _cancelButton.OnClick.AddListener(_control.StopSampling);

            // Unsubscribing first keeps the handler attached only once if Initialize runs again.
            _amountSlider.OnSettingIsChanging -= SliderAmountChanged;
            _amountSlider.OnSettingIsChanging += SliderAmountChanged;
            // Starting range is 1 to 32. UpdateManualSampling sets the real limits once the
            // inventory is known.
            _amountSlider.Initialize(Localizer.Instance["G_amount"], 1, 32, 1, 1, 1, "F0");

            // The rename widget is optional. Without a spawner, the panel has no name editing.
            if(_renameRecolorWidgetSpawner != null)
            {
                _renameRecolorWidget = _renameRecolorWidgetSpawner.Initialize(this, entityID, session, _control.SendEntityName, null);
                _renameRecolorWidget.SetName(_control.GetEntityName());
            }
        }

        public override string GetPanelName() => Localizer.Instance["TITLE_Analysis"];

        private void StartSampling()
        {
            if(_selection.Current != null)
            {
                // Does nothing when no module is selected. The slider value is narrowed to a byte
                // for the request.
                _control.StartSampling(_selection.Current.Module.ID, (byte)_amountSlider.IntSliderValue);
            }
        }

        /// <summary>
        /// Applies the station state and re-checks every row against the allowed IDs. The indicator
        /// then reads like "3/5 …", and the limit flag is set once the count reaches 5.
        /// </summary>
        public void UpdateSamplingState(SamplingStationState state)
        {
            _samplingDuration = state.Duration;
            _samplingStartTime = state.StartTime;
            _mode = state.CurrentMode;

            _allowedModuleHelperList.Clear();
            for (int i = 0; i < state.AllowedModulesLength; i++)
            {
                _allowedModuleHelperList.Add(state.AllowedModules(i));
            }

            for (int i = 0; i < _moduleList.Count; i++)
            {
                _moduleList[i].AllowedForSampling = _allowedModuleHelperList.Contains(_moduleList[i].Module.ID);
            }

            _allowedModulesIndicatorLabel.text = $"{_allowedModuleHelperList.Count}/{MAX_ALLOWED_MODULES} {"LBL_modules_allowed_analysis".Localize()}";
            _maxAllowedModulesReached = _allowedModuleHelperList.Count >= MAX_ALLOWED_MODULES;

            UpdateManualSampling();
        }

        public void UpdateModuleList(Module[] modules, SamplingStationState state)
        {
            // Items are unregistered before the pooled list is cleared, so the selection does not
            // keep rows that will be reused for other modules.
            _selection.UnregisterAllInList(_moduleList);
            _moduleList.Clear();

            for (int i = 0; i < modules.Length; i++)
            {
                ModuleSamplingListItem item = _moduleList.Add();
                item.WithModule(modules[i])
                    .WithToggleChangedCallback(OnAllowedModuleChanged);

                _selection.Register(item);
            }

            // Runs the state update after the rows exist, so the new rows get their checkbox
            // states.
            UpdateSamplingState(state);
        }

        public override void DoUpdate()
        {
            if (!IsSurveying)
            {
                return;
            }

            // Elapsed time of the run. With start 100 and now 103.5, the bar shows 3.5 of the
            // duration.
            float currentTime = _control.GetTime() - _samplingStartTime;
            _progressBar.SetTime(currentTime, _samplingDuration);
        }

        public void ChangeSliderAmount(float amount) => _amountSlider.SetSliderValue(amount);


        private void SliderAmountChanged(float amount) => UpdateButtonText();

        private void OnModuleSelectionChanged(ModuleSamplingListItem oldSel, ModuleSamplingListItem newSel)
        {
            _currentSelection.SetToModule(newSel.Module);
            UpdateManualSampling();
        }

        /// <summary>
        /// Recomputes how many of the selected module the player can sample, 0 when nothing is
        /// selected, then updates the controls. While the station is sampling, the start button is
        /// hidden and the progress display is shown.
        /// </summary>
        private void UpdateManualSampling()
        {
            if (_selection.Current != null)
            {
                _maxSampleableAmount = _control.GetMaxSampleableAmoutFromPlayerInventory(_selection.Current.Module.ID);
            }
            else
            {
                _maxSampleableAmount = 0;
            }

            _sampleButton.gameObject.SetActive(_mode != SamplingStationMode.Sampling);
            UpdateButtonText();
            _sampleButton.interactable = _maxSampleableAmount > 0;

            _samplingProgress.SetActive(_mode == SamplingStationMode.Sampling);
            _amountSlider.Interactable = _maxSampleableAmount > 0 && _mode != SamplingStationMode.Sampling;
            // The slider minimum drops to 0 when nothing can be sampled, giving a 0 to 0 range
            // instead of 1 to 0.
            _amountSlider.Initialize(Localizer.Instance["G_amount"], _maxSampleableAmount <= 0 ? 0 : 1, _maxSampleableAmount, 1, 1, 1, "F0");

        }

        /// <summary>
        /// When the limit is already reached, the indicator is shaken as feedback, but the allow
        /// request is still passed to the control.
        /// </summary>
        private void OnAllowedModuleChanged(ushort moduleID, bool isAllowed)
        {
            if (isAllowed)
            {
                if(_maxAllowedModulesReached)
                {
                    PunchAllowedModulesIndicator();
                }
                _control.AllowModuleForSampling(moduleID);
            }
            else
            {
                _control.DisallowModuleForSampling(moduleID);
            }
        }

        private void PunchAllowedModulesIndicator()
        {
            // Completing any running punch first returns the indicator to its resting position, so
            // repeated clicks do not move it further each time.
            _allowedModulesIndicator.transform.DOKill(true);
            _allowedModulesIndicator.transform.DOPunchPosition(Vector3.right * 10, 0.7f, 10);

            _allowedModulesIndicator.DOKill(true);
            // Flashes the warning colour, then eases back to the default colour over 1 second.
            _allowedModulesIndicator.color = _theme.Warning;
            _allowedModulesIndicator.DOColor(_defaultIndicatorColor, 1).SetEase(Ease.OutCubic);
        }

        private void UpdateButtonText()
        {
            _buttonActionLabel.text = _maxSampleableAmount <= 0 ? Localizer.Instance["BTN_Analysis_not_possible"] : Localizer.Instance["BTN_Start_Analysis"];
            // Each sample takes SAMPLING_DURATION seconds, so an amount of 4 shows "20s". The
            // label is empty when nothing can be sampled.
            _buttonTimeLabel.text = _maxSampleableAmount <= 0 ? string.Empty : $"<sprite=\"icons_common\" name=\"wait\"> {SAMPLING_DURATION * _amountSlider.IntSliderValue}s";
        }
    }
}
