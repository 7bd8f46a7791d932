/*
 * Builds the settings screen at runtime. Initialize clones slider, toggle and selection prefabs
 * under the audio, UI, graphics and game content roots, seeds each row with the current
 * GlobalSettings or Screen value, and then subscribes a handler. Audio, vSync and game toggles
 * write their GlobalSettings entry and Apply it at once. UI and tooltip scale changes also apply
 * at once, and they enable the apply and revert buttons while CanRevert is true; those buttons
 * confirm or roll back UIScale. Display, resolution and fullscreen handlers call
 * Screen.SetResolution directly, and a display switch runs as a coroutine that refreshes the
 * fullscreen toggle and the resolution list when it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GalroLio.Utilities;
using System;
using System.Collections;
using AdvancedCoroutines;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public class Settings : MonoBehaviour
    {
        /// <summary>
        /// Each setting row is a clone of one of these prefabs, and the one slider prefab serves
        /// all five sliders.
        /// </summary>
        [Header("Settings Element Prefabs")]
        [SerializeField]
        private SettingSlider SettingSliderPrefab;
        [SerializeField]
        private SettingSelection SettingSelectionPrefab;
        [SerializeField]
        private SettingToggle SettingTogglePrefab;

        /// <summary>
        /// These are the parents for the four groups of rows. _contentGame must carry a
        /// VerticalLayoutGroup, because InitializeGameSettings fetches it and calls
        /// SetLayoutVertical on it.
        /// </summary>
        [Space]
        [Header("General UI Elements")][SerializeField]
        private RectTransform _contentAudio;
        [SerializeField]
        private RectTransform _contentUI;
        [SerializeField]
        private RectTransform _contentGraphics;
        [SerializeField]
        private RectTransform _contentGame;

        /// <summary>
        /// After each UI or tooltip scale change, the interactable state of this apply/revert pair
        /// is set from CanRevert.
        /// </summary>
        [SerializeField]
        private GUIButton _applyBtn_UI;
        [SerializeField]
        private GUIButton _revertBtn_UI;

        /// <summary>
        /// _sliderUIScale is kept as a field because the revert handler pushes the restored UIScale
        /// value back into it.
        /// </summary>
        private SettingSlider _sliderUIScale;
        private SettingSlider _sliderTooltipScale;

        /// <summary>
        /// These are kept so the resolution handler can read the fullscreen state, and so both rows
        /// can be refreshed after the display changes.
        /// </summary>
        private SettingToggle _fullscreenToggle;
        private SettingSelection _resolutionSetting;

        private GalroLio.Utilities.InitializationFlag _init;

        /// <summary>
        /// _init is only Set at the end, so after the first finished call this returns at once; a
        /// second run would clone every row again and add duplicate button listeners. The
        /// GUIEntryCarousel on the same GameObject is initialized only after all rows exist, and it
        /// must be present for GetComponent to return it.
        /// </summary>
        public void Initialize()
        {
            if (_init) return;

            InitializeAudioSettings();
            InitializeUISettings();
            InitializeGraphicsSettings();
            InitializeGameSettings();

            _applyBtn_UI.OnClick.AddListener(OnApplyBtn_UI);
            _revertBtn_UI.OnClick.AddListener(OnRevertBtn_UI);
            GetComponent<GUIEntryCarousel>().Initialize();
            _init.Set();
        }

        private void InitializeAudioSettings()
        {
            SettingSlider soundMaster = Instantiate(SettingSliderPrefab, _contentAudio);
            SettingSlider soundMusic = Instantiate(SettingSliderPrefab, _contentAudio);
            SettingSlider soundEffects = Instantiate(SettingSliderPrefab, _contentAudio);

            // All three sliders get the same range arguments and the F0 format; only the label,
            // the stored value and the handler differ.
            soundMaster.Initialize(Localizer.Instance["SET_Master"], 0, 1f, 100, 1f, GlobalSettings.AudioMaster.Value, "F0");
            soundMusic.Initialize(Localizer.Instance["SET_Music"], 0, 1f, 100, 1f, GlobalSettings.AudioMusic.Value, "F0");
            soundEffects.Initialize(Localizer.Instance["SET_Sounds"], 0, 1f, 100, 1f, GlobalSettings.AudioSound.Value, "F0");

            // The volume handlers hook OnSettingIsChanging, while the scale sliders hook
            // OnSettingChanged. Each handler writes and applies its own GlobalSettings entry.
            soundMaster.OnSettingIsChanging += SliderChange_AudioMaster;
            soundEffects.OnSettingIsChanging += SliderChange_AudioSoundeffects;
            soundMusic.OnSettingIsChanging += SliderChange_AudioMusic;
        }

        private void InitializeUISettings()
        {
            _sliderUIScale = Instantiate(SettingSliderPrefab, _contentUI);
            _sliderUIScale.Initialize(Localizer.Instance["SET_UI_Scale"], 0.6f, 1.2f, 10, 0.1f, GlobalSettings.UIScale.Value, "F1", "x");
            _sliderUIScale.OnSettingChanged += SliderChangeUIScale;

            _sliderTooltipScale = Instantiate(SettingSliderPrefab, _contentUI);
            _sliderTooltipScale.Initialize(Localizer.Instance["SET_Tooltip_Scale"], 0.8f, 2f, 10, 0.1f, GlobalSettings.TooltipScale.Value, "F1", "x");
            _sliderTooltipScale.OnSettingChanged += SliderChangeTooltipScale;
        }

        private void InitializeGraphicsSettings()
        {
            _fullscreenToggle = Instantiate(SettingTogglePrefab, _contentGraphics);
            _fullscreenToggle.Initialize(Localizer.Instance["SET_Fullscreen"]);
            // IsOn is seeded before ValueChanged is subscribed, so setting the starting value
            // cannot call ToggleChange_Fullscreen.
            _fullscreenToggle.IsOn = Screen.fullScreen;
            _fullscreenToggle.ValueChanged += ToggleChange_Fullscreen;

            SettingSelection _displaySelectionSetting = Instantiate(SettingSelectionPrefab, _contentGraphics);
            _displaySelectionSetting.Initialize(Localizer.Instance["SET_Display"], 100);
            // The list gets one entry per display, labelled with the localized word plus its
            // zero-based index. The index is also the item value, so SettingChange_Display
            // receives it unchanged.
            for (int i = 0; i < Display.displays.Length; i++)
            {
                _displaySelectionSetting.AddItem($"{Localizer.Instance["SET_Display"]} {i}", i);
            }
            // The selection is read from the same PlayerPrefs key that SwitchDisplay writes, with
            // 0 when the key is missing. It is set before SelectionChanged is hooked, so it starts
            // no switch.
            _displaySelectionSetting.SetSelection(PlayerPrefs.GetInt("UnitySelectMonitor", 0));
            _displaySelectionSetting.SelectionChanged += SettingChange_Display;

            _resolutionSetting = Instantiate(SettingSelectionPrefab, _contentGraphics);
            _resolutionSetting.Initialize(Localizer.Instance["SET_Resolution"], 235);
            // The list is filled and selected before the handler is subscribed, so the first
            // SetSelection does not call SettingChange_Resolution.
            UpdateResolutionSettings();
            _resolutionSetting.SelectionChanged += SettingChange_Resolution;

            SettingToggle vSyncSetting = Instantiate(SettingTogglePrefab, _contentGraphics);
            vSyncSetting.Initialize(Localizer.Instance["SET_VSync"]);
            vSyncSetting.IsOn = QualitySettings.vSyncCount > 0;
            // The toggle treats any vSyncCount above 0 as on, but it writes back only 1 or 0.
            vSyncSetting.ValueChanged += (bool value) =>
            {
                QualitySettings.vSyncCount = value ? 1 : 0;
                GlobalSettings.VSync.Value = value;
                GlobalSettings.VSync.Apply();
            };
        }

        private void UpdateResolutionSettings()
        {
            // This runs again after every display switch, so the list is cleared first; otherwise
            // entries would pile up.
            _resolutionSetting.Clear();
            // If no resolution matches the current one exactly, this stays 0 and the first entry
            // is selected.
            int currentIndex = 0;
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                Resolution resolution = Screen.resolutions[i];
                _resolutionSetting.AddItem($"{resolution.width} x {resolution.height} @{resolution.refreshRate}Hz", i);
                // Width, height and refresh rate must all match. For example, with 1920x1080 at 60
                // Hz and at 144 Hz both listed and the screen at 144 Hz, only the 144 Hz index is
                // kept. If several entries match, the last one wins.
                if (resolution.height == Screen.currentResolution.height &&
                    resolution.width == Screen.currentResolution.width &&
                    resolution.refreshRate == Screen.currentResolution.refreshRate)
                {
                    currentIndex = i;
                }
            }

            _resolutionSetting.SetSelection(currentIndex);
        }

        private void SliderChangeUIScale(float pScale)
        {
            GlobalSettings.UIScale.Value = pScale;
            GlobalSettings.UIScale.Apply();

            // Both buttons are enabled only while the applied value can still be reverted.
            _applyBtn_UI.interactable = GlobalSettings.UIScale.CanRevert;
            _revertBtn_UI.interactable = GlobalSettings.UIScale.CanRevert;
        }

        private void SliderChangeTooltipScale(float size)
        {
            GlobalSettings.TooltipScale.Value = size;
            GlobalSettings.TooltipScale.Apply();

            _applyBtn_UI.interactable = GlobalSettings.TooltipScale.CanRevert;
            _revertBtn_UI.interactable = GlobalSettings.TooltipScale.CanRevert;
        }

        private void InitializeGameSettings()
        {

            SettingToggle _autopauseSetting = Instantiate(SettingTogglePrefab, _contentGame);
            _autopauseSetting.Initialize(Localizer.Instance["SET_Autopause"]);
            _autopauseSetting.IsOn = GlobalSettings.AutoPause.Value;
            _autopauseSetting.ValueChanged += (bool value) =>
            {
                GlobalSettings.AutoPause.Value = value;
                GlobalSettings.AutoPause.Apply();
            };

            SettingToggle _autopauseDesignSetting = Instantiate(SettingTogglePrefab, _contentGame);
            _autopauseDesignSetting.Initialize(Localizer.Instance["SET_Autopause_Design"]);
            _autopauseDesignSetting.IsOn = GlobalSettings.AutoPauseDesign.Value;
            _autopauseDesignSetting.ValueChanged += (bool value) =>
            {
                GlobalSettings.AutoPauseDesign.Value = value;
                GlobalSettings.AutoPauseDesign.Apply();
            };

            // initialize the layout groups once
            _autopauseSetting.UpdateLayout();
            _autopauseDesignSetting.UpdateLayout();
            // Forcing a rebuild of _contentGame lays out the new rows now, instead of waiting for
            // a later layout pass.
            VerticalLayoutGroup _gameContentGroup = _contentGame.GetComponent<VerticalLayoutGroup>();
            _gameContentGroup.SetLayoutVertical();
            LayoutRebuilder.ForceRebuildLayoutImmediate(_contentGame);
        }

        /// <summary>
        /// The user decides to accpept the current display scale value.
        /// </summary>
        private void OnApplyBtn_UI()
        {
            // The method never sets the buttons to false itself; they turn off only if Apply
            // leaves CanRevert false.
            GlobalSettings.UIScale.Apply();
            _applyBtn_UI.interactable = GlobalSettings.UIScale.CanRevert;
            _revertBtn_UI.interactable = GlobalSettings.UIScale.CanRevert;
        }

        /// <summary>
        /// The user changed his mind and decides to set the display scale back to the old value.
        /// </summary>
        private void OnRevertBtn_UI()
        {
            GlobalSettings.UIScale.Revert();
            // Revert changes only the stored setting, so the slider is moved to the restored value
            // to keep the row showing it.
            _sliderUIScale.SetSliderValue(GlobalSettings.UIScale.Value);
            _applyBtn_UI.interactable = GlobalSettings.UIScale.CanRevert;
            _revertBtn_UI.interactable = GlobalSettings.UIScale.CanRevert;
        }

        private void SliderChange_AudioMaster(float pVolMaster)
        {
            GlobalSettings.AudioMaster.Value = pVolMaster;
            GlobalSettings.AudioMaster.Apply();
        }

        private void SliderChange_AudioSoundeffects(float pVolSound)
        {
            GlobalSettings.AudioSound.Value = pVolSound;
            GlobalSettings.AudioSound.Apply();
        }

        private void SliderChange_AudioMusic(float pVolMusic)
        {
            GlobalSettings.AudioMusic.Value = pVolMusic;
            GlobalSettings.AudioMusic.Apply();
        }

        private void ToggleChange_Fullscreen(bool fullscreen)
        {
            // The current resolution size is kept, and only the fullscreen flag changes.
            Resolution res = Screen.currentResolution;
            Screen.SetResolution(res.width, Screen.currentResolution.height, fullscreen);
        }

        private void SettingChange_Resolution(int resolutionIndex)
        {
            // The item value is the index into Screen.resolutions that UpdateResolutionSettings
            // used, so this picks the listed entry. The fullscreen state comes from the toggle.
            Resolution res = Screen.resolutions[resolutionIndex];
            Screen.SetResolution(res.width, res.height, _fullscreenToggle.IsOn, res.refreshRate);
        }

        private void SettingChange_Display(int displayIndex)
        {
            // After the switch, the callback reads fullscreen from Screen again and rebuilds the
            // resolution list for the new display.
            CoroutineManager.StartStandaloneCoroutine(SwitchDisplay(displayIndex, () =>
            {
                _fullscreenToggle.IsOn = Screen.fullScreen;
                UpdateResolutionSettings();
            }));
        }

        public static IEnumerator SwitchDisplay(int displayIndex, Action afterSwitchAction)
        {
            // The index is stored under the key that the display selection reads back on the next
            // Initialize.
            PlayerPrefs.SetInt("UnitySelectMonitor", displayIndex);
            // First the window goes to 800x600 with the current fullscreen flag, then after one
            // frame to the target display's rendering size in fullscreen. displayIndex must be a
            // valid index into Display.displays.
            Screen.SetResolution(800, 600, Screen.fullScreen);
            yield return new Wait(Wait.WaitType.NextFrame);

            Screen.SetResolution(Display.displays[displayIndex].renderingWidth, Display.displays[displayIndex].renderingHeight, true);
            // The callback runs one frame after the final SetResolution call.
            yield return new Wait(Wait.WaitType.NextFrame);
            afterSwitchAction?.Invoke();
        }
    }
}
