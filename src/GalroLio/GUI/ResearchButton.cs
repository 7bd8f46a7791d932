/*
 * Drives a HUD button that shows the player company's current research project with its icon and
 * progress, or a no-project placeholder, along with a research-data flyout. Initialize must run
 * first: it stores the session, wires the button and toggle listeners, registers three state-sync
 * callbacks, and then calls FetchStates to read the current state once. Each state handler ignores
 * entities other than the player's company and parses FlatBuffers state. The project-list and
 * current-project handlers both match the list against the current project ID, so whichever runs
 * last sets the display. The sampling-data handler sets _hasData, which ToggleFlyoutChanged reads
 * to pick between the two flyout variants.
 */
using DG.Tweening;
using FlatBuffers;
using GalroLio.Utilities;
using Utilities.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Misc)]
    public class ResearchButton : MonoBehaviour
    {
        [SerializeField] private GameObject _currentResearch;
        [SerializeField] private Image _currentResearchImage;
        [SerializeField] private Image _selectionBorder;
        [SerializeField] private Image _progressBar;
        [SerializeField] private TextMeshProUGUI _progressPercentage;
        
        [SerializeField] private ResearchDataStorageWidget _dataWidget;
        
        [SerializeField] private GameObject _noProject;
        [SerializeField] private TextMeshProUGUI _noProjectText;
        [SerializeField] private Image _noProjectIcon;
        
        [SerializeField] private UITheme _theme;

        public GUIButton ButtonOpenResearchWindow;
        
        [SerializeField] private GameObject _researchDataFlyout;
        [SerializeField] private GameObject _researchDataFlyout_NoData;
        
        [SerializeField] private GUIToggle_Flyout _toggleResearchFlyout;
        
        [SerializeField] private StaticGUITooltip _tooltip;
        
        [SerializeField] private GameObject _elements;

        /// <summary>
        /// Written only by OnSamplingDataUpdated, and true when the storage model has at least one
        /// data amount. It decides whether a shown flyout is the data variant or the no-data
        /// variant.
        /// </summary>
        private bool _hasData;

        private SessionManager _session;

        public void Initialize(SessionManager session)
        {
            _session = session;
            _selectionBorder.color = Color.clear;
            _noProjectText.color = _theme.Bright;
            _noProjectIcon.color = _theme.Bright;
            _currentResearch.SetActive(false);
            _noProject.SetActive(true);
            ButtonOpenResearchWindow.OnClick.AddListener(ResearchBarPressed);
            ButtonOpenResearchWindow.OnEnter.AddListener(ResearchBarEnter);
            ButtonOpenResearchWindow.OnExit.AddListener(ResearchBarExit);

            _toggleResearchFlyout.onValueChanged.AddListener(ToggleFlyoutChanged);
            // The listener is attached before isOn is set, so any change notification raised by
            // setting it reaches ToggleFlyoutChanged.
            _toggleResearchFlyout.isOn = true;
            _dataWidget.Initialize();
            
            _session.StateSync.RegisterStateUpdateCallback(StateType.SamplingDataStorageStateType, OnSamplingDataUpdated);
            _session.StateSync.RegisterStateUpdateCallback(StateType.ResearchProjectsStateType, OnResearchProjectChanged);
            _session.StateSync.RegisterStateUpdateCallback(StateType.CurrentResearchProjectStateType, OnCurrentResearchChanged);
            
            // This runs after the callbacks are registered, so the button reflects state that
            // already exists instead of waiting for the next update.
            FetchStates();
            
            var tooltip = $"<voffset=1.2em><line-height=130%><size=120%>{Localizer.Instance["TITLE_Research"]}</size></line-height></voffset>\n{Localizer.Instance["TIP_Researchbar"]}";
            _tooltip.Text = tooltip;
        }

        /// <summary>
        /// The reason argument is not used. While shown, exactly one of the two flyouts is active,
        /// chosen by _hasData; while hidden, both are off.
        /// </summary>
        private void ToggleFlyoutChanged(bool show, GUIToggle.ToggleReason reason)
        {
            if (show)
            {
                _researchDataFlyout.SetActive(_hasData);
                _researchDataFlyout_NoData.SetActive(!_hasData);
            }
            else
            {
                _researchDataFlyout_NoData.SetActive(false);
                _researchDataFlyout.SetActive(false);
            }
        }
        
        private void ResearchBarExit()
        {
            _selectionBorder.color = Color.clear;
            _noProjectText.color = _theme.Bright;
            _noProjectIcon.color = _theme.Bright;
        }
        
        private void ResearchBarEnter()
        {
            _selectionBorder.color = _theme.White;
            _noProjectText.color = _theme.White;
            _noProjectIcon.color = _theme.White;
        }
        
        /// <summary>
        /// A press restores the same idle colours as ResearchBarExit, clearing the hover highlight.
        /// </summary>
        private void ResearchBarPressed()
        {
            _selectionBorder.color = Color.clear;
            _noProjectText.color = _theme.Bright;
            _noProjectIcon.color = _theme.Bright;
        }

        private void FetchStates()
        {
            // All reads sit inside the WhenAvailable callback because they need
            // playerData.CompanyID. Each stored state is replayed through its own handler only if
            // its buffer is non-null.
            _session.PlayerData.WhenAvailable(playerData =>
            {
                var dataStorageBuffer = _session.StateSync.GetStateOfObject(playerData.CompanyID, StateType.SamplingDataStorageStateType);
                if (dataStorageBuffer != null)
                {
                    OnSamplingDataUpdated(playerData.CompanyID, dataStorageBuffer);
                }

                var projectsBuffer = _session.StateSync.GetStateOfObject(playerData.CompanyID, StateType.ResearchProjectsStateType);
                if (projectsBuffer != null)
                {
                    OnResearchProjectChanged(playerData.CompanyID, projectsBuffer);
                }

                var currentProjectBuffer = _session.StateSync.GetStateOfObject(playerData.CompanyID, StateType.CurrentResearchProjectStateType);
                if (currentProjectBuffer != null)
                {
                    OnCurrentResearchChanged(playerData.CompanyID, currentProjectBuffer);
                }
            });
        }

        /// <summary>
        /// This handler needs the current-project state as well as the project list. If that state
        /// is missing, it returns without changing the display, whereas OnCurrentResearchChanged
        /// falls back to the placeholder in the matching case.
        /// </summary>
        private void OnResearchProjectChanged(uint entityID, ByteBuffer buffer)
        {
            _session.PlayerData.WhenAvailable(playerData =>
            {
                if (entityID != playerData.CompanyID)
                {
                    return;
                }

                var stateBuffer = _session.StateSync.GetStateOfObject(entityID, StateType.CurrentResearchProjectStateType);
                if (stateBuffer == null)
                {
                    return;
                }
                var currentProjectState = engineflats.CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(stateBuffer);
                var projectsState = engineflats.ResearchProjectsState.GetRootAsResearchProjectsState(buffer);
                // Linear search for the current project. For example, with current ID 7 and
                // projects with IDs 3 and 7, the second entry matches, and its progress and icon
                // are shown. If nothing matches, including an empty list, the placeholder is shown
                // below.
                for (int i = 0; i < projectsState.ResearchProjectsLength; i++)
                {
                    var project = projectsState.ResearchProjects(i);
                    // ResearchProjects(i) returns a nullable struct, so Value is read to reach the
                    // ID.
                    if (project.Value.ResearchProjectID == currentProjectState.CurrentResearchProject)
                    {
                        var state = projectsState.ResearchProjects(i).Value;
                        var model = ResearchProjectModelBuilder.CreateResearchProjectModel(state.ResearchProjectID, state, _session.GameDB);
                        _noProject.SetActive(false);
                        _currentResearch.SetActive(true);
                        UpdateCurrentProject(model.TotalProgress, model.Project.Icon);
                        return;
                    }
                }

                _noProject.SetActive(true);
                _currentResearch.SetActive(false);
            });
        }

        private void OnSamplingDataUpdated(uint entityID, ByteBuffer buffer)
        {
            _session.PlayerData.WhenAvailable(playerData =>
            {
                if (entityID != playerData.CompanyID)
                {
                    return;
                }
                var model = DataStorageModelBuilder.CreateDataStoragetModel(entityID, buffer, _session.StateSync, _session.GameDB);
                _dataWidget.UpdateModel(model);
                _hasData = model.DataAmounts.Length > 0;
                // The current visibility (either flyout active) is passed back in as the show
                // flag. A visible flyout switches between the data and no-data variants when
                // _hasData changes, and a hidden one stays hidden.
                ToggleFlyoutChanged(_researchDataFlyout_NoData.activeSelf || _researchDataFlyout.activeSelf, GUIToggle.ToggleReason.Other);
            });
        }

        private void OnCurrentResearchChanged(uint entityID, ByteBuffer buffer)
        {
            _session.PlayerData.WhenAvailable(playerData =>
            {
                if (entityID != playerData.CompanyID)
                {
                    return;
                }
                var currentProjectState = engineflats.CurrentResearchProjectState.GetRootAsCurrentResearchProjectState(buffer);
                // The project list is needed to turn the current ID into progress and icon. If
                // there is no list, the code skips the search and shows the placeholder.
                var projectsBuffer = _session.StateSync.GetStateOfObject(entityID, StateType.ResearchProjectsStateType);
                if (projectsBuffer != null)
                {
                    var projectsState = engineflats.ResearchProjectsState.GetRootAsResearchProjectsState(projectsBuffer);
                    for (int i = 0; i < projectsState.ResearchProjectsLength; i++)
                    {
                        var state = projectsState.ResearchProjects(i).Value;
                        if (state.ResearchProjectID == currentProjectState.CurrentResearchProject)
                        {
                            var model = ResearchProjectModelBuilder.CreateResearchProjectModel(state.ResearchProjectID, state, _session.GameDB);
                            _noProject.SetActive(false);
                            _currentResearch.SetActive(true);
                            UpdateCurrentProject(model.TotalProgress, model.Project.Icon);
                            return;
                        }
                    }
                }

                _noProject.SetActive(true);
                _currentResearch.SetActive(false);
            });
        }

        /// <summary>
        /// pProgress is used directly as the image fill fraction and scaled by 100 for the label.
        /// For example, 0.456 gives a fill of 0.456 and the text "46%", because "F0" rounds to
        /// whole numbers.
        /// </summary>
        public void UpdateCurrentProject(float pProgress, Sprite pSprite)
        {
            _progressBar.fillAmount = pProgress;
            _currentResearchImage.sprite = pSprite;
            // The prefix is a TextMeshPro sprite tag that puts an icon before the percentage.
            _progressPercentage.text = "<sprite=\"icons_common\" name=\"beaker\">" + (pProgress*100).ToString("F0") + "%";
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Only the inner _elements object is toggled, so the button's own GameObject and its
        /// registered callbacks stay active. Activate and Deactivate are what toggle the whole
        /// object.
        /// </summary>
        public void SetGating(bool unlocked)
        {
            _elements.SetActive(unlocked);
        }
    }
}
