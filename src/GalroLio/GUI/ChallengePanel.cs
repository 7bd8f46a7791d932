/*
 * The challenge HUD panel: a main bar that is always shown and a detail panel, opened from the
 * bar's flyout, that holds goal items and a progress widget. Initialize must run first; it stores
 * the level data by script name, creates the script-name future, pools goal items and initializes
 * the bar and the widget. UpdateProgress loads the script's texts and labels through
 * InitializeScriptData and records the challenge state. Once that state is anything but Pending,
 * later progress and goal updates are dropped. While the detail panel is open, this panel is on
 * the input handler's receiver stack to catch Cancel.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.UI;
using GalroLio.Utilities;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class ChallengePanel : GUIPanel, IInputReceiver
    {
        [Header("Challenge Panel")]
        [SerializeField] private GameObject _detailPanel;
        [SerializeField] private TMP_Text _titleText;
        [SerializeField] private TMP_Text _descriptionText;

        [SerializeField] private RectTransform _goalsListRect;
        [SerializeField] private ChallengeGoalItem _challengeGoalItemPrefab;

        [Header("Progress")]     
        [SerializeField] private ChallengeProgressWidget _progress;

        [Header("MainBar")]    
        [SerializeField] private ChallengeMainBar _mainBar;

        private Dictionary<string, LevelData> _challengeData;
        private Future<string> _currentScriptName;
        private Future<string>.Setter _scriptNameSetter;
        private GUIList<ChallengeGoalItem> _goalsList;
        private global::engineflats.ChallengeState _challengeState;
        private InputHandler _inputHandler;
        /// <summary>
        /// Indexes of goals seen complete, so the completion sound plays on the transition and not
        /// on every update.
        /// </summary>
        private readonly HashSet<int> _completedGoals = new HashSet<int>();

        public void Initialize(Dictionary<string, LevelData> challengeData, InputHandler inputHandler)
        {
            _challengeData = challengeData;
            _inputHandler = inputHandler;

            // The future starts empty. The setter is kept so InitializeScriptData can fill it.
            _currentScriptName = Future<string>.Create(out _scriptNameSetter);

            // Pooled goal items are initialized as they are created, which binds their delegates
            // before GoalMode is set.
            _goalsList = new GUIList<ChallengeGoalItem>(_goalsListRect, Lifetime.Pooled(_challengeGoalItemPrefab,
              (ChallengeGoalItem item) =>
              {
                  item.Initialize();
              }));
            _mainBar.Initialize();
            _mainBar.FlyoutToggled += OnFlyoutToggled;

            _progress.Initialize();

            // The details start hidden until the flyout is toggled.
            _detailPanel.SetActive(false);
        }

        public void InitializeScriptData(string scriptName)
        {
           
            // The same script is not loaded twice, so repeated progress updates don't rewrite the
            // texts.
            if (_currentScriptName.HasValue && _currentScriptName.Value == scriptName)
            {
                return;
            }

            _scriptNameSetter.Set(scriptName);
            // The dictionary indexer throws for a script name with no level data.
            LevelData data = _challengeData[scriptName];

            _titleText.text = data.Title;
            _descriptionText.text = data.Description;

            Debug.Log($"Initializing challenge: \"{_currentScriptName.Value}\"");

            LevelData challengeData = _challengeData[_currentScriptName.Value];            
           
            // Direction 1 selects reversed display; the main bar uses the same check in
            // UpdateProgress.
            _progress.Reverse = (challengeData.Metrics.Direction == 1);

            // One label per tier, as the value and then the unit; for example, a tier of 10 with
            // unit "s" gives "10 s".
            string[] tierLabelStrings = new string[]
            {
                $"{challengeData.Metrics.Tiers[0]} {challengeData.Metrics.Unit}",
                $"{challengeData.Metrics.Tiers[1]} {challengeData.Metrics.Unit}",
                $"{challengeData.Metrics.Tiers[2]} {challengeData.Metrics.Unit}"
            };

            _progress.SetTierLabels(tierLabelStrings);
            _progress.SetMetricDescription(data.Metrics.Description);

            _mainBar.SetTierLabels(tierLabelStrings);
        }
                                                         
        /// <summary>
        /// Dropped unless the last progress update reported Pending.
        /// </summary>
        public void UpdateGoals(global::engineflats.GoalsState goals)
        {
            if (_challengeState != global::engineflats.ChallengeState.Pending)
            {
                return;
            }

            // Goes through WhenAvailable on the script-name future, which InitializeScriptData
            // sets.
            _currentScriptName.WhenAvailable(scriptName => {
                LevelData challenge = _challengeData[scriptName];
                UpdateGoalsInternal(goals, challenge);
            });
        }

        private void UpdateGoalsInternal(global::engineflats.GoalsState goals, LevelData challenge)
        {
            // A mismatch is only logged. Processing goes on using the state's goal count.
            if (goals.GoalsLength != challenge.Goals.Length) {
                Debug.LogError("[ChallengePanel]: discrepancy in goals detected - number of goals in data does not match number in state!");
            }

            UpdateGoalsInternal(goals, challenge.Goals, challenge.PrimaryGoalIndex, true);
        }

        private void UpdateGoalsInternal(global::engineflats.GoalsState goalsState, Goal[] goalsData, int primaryGoalIndex, bool isChallengeGoal)
        {
            // Items are created only on the first pass, when the list is empty. Later updates
            // reuse them by index.
            bool createGoalItems = _goalsList.Count == 0;

            for (int i = 0; i < goalsState.GoalsLength; i++)
            {
                var currentGoal = goalsState.Goals(i);
                ChallengeGoalItem goalItem;

                if (createGoalItems){
                    goalItem = _goalsList.Add();
                }
                else {
                    goalItem = _goalsList[i];
                }

                // The goal's Type integer becomes the item's display mode.
                goalItem.GoalMode = (ChallengeGoalItem.Mode)goalsData[i].Type;
                // Called after GoalMode is set, because UpdateGoal branches on the mode.
                goalItem.UpdateGoal(currentGoal.Value.Current, currentGoal.Value.Value);
                goalItem
                    .WithText(goalsData[i].Description)
                    .WithProgressLabel($"{currentGoal.Value.Current.ToSpaceSeparatedValue()} / {currentGoal.Value.Value.ToSpaceSeparatedValue()} {goalsData[i].Unit}");
                // Plays only when the goal first becomes complete.
                if (currentGoal.Value.Current == currentGoal.Value.Value) {
                    // HashSet.Add returns false for an index already present. Completion here
                    // needs Current to equal Value exactly.
                    if (_completedGoals.Add(i)) {
                        MasterAudio.PlaySoundAndForget(isChallengeGoal ? "UI_Goal_Challenge" : "UI_Goal_Tutorial");
                    }
                }
                else {
                    // Clearing the index lets the sound play again if the goal later completes
                    // anew.
                    _completedGoals.Remove(i);
                }
            }

            // The layout is rebuilt on the next frame, after this frame's text changes.
            ExecutionDelayer.Instance.ExecuteNextFrame(UpdateLayout);
        }

        private void OnFlyoutToggled(bool toggled, GUIToggle.ToggleReason reason)
        {
            // Toggles with reason Other leave the detail panel and the input stack unchanged.
            if (reason == GUIToggle.ToggleReason.Other)
            {
                return;
            }

            _detailPanel.SetActive(toggled);

            if (toggled)
            {
                // Opening pushes this panel as an input receiver so it gets Cancel. Closing pops
                // it.
                _inputHandler.PushReceiver(this);
            }
            else
            {
                _inputHandler.PopReceiver(this);
            }
        }

        private void UpdateLayout()
        {
            for (int i = 0; i < _goalsList.Count; i++)
            {
                // Each item is rebuilt before the list rect, so the list uses the items' updated
                // sizes.
                _goalsList[i].UpdateLayout();
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(_goalsListRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_goalsListRect);
            LayoutRebuilder.ForceRebuildLayoutImmediate(_goalsListRect);
        }

        public void UpdateProgress(global::engineflats.ProgressState progress, string levelIdentifier)
        {
            // Once the recorded state is anything other than Pending, this and UpdateGoals return
            // at once.
            if (_challengeState != global::engineflats.ChallengeState.Pending)
            {
                return;
            }

            // Loads the script data before the state is recorded, so the unit and direction
            // lookups below find it.
            InitializeScriptData(levelIdentifier);
            _challengeState = progress.CurrentState;

            switch (_challengeState)
            {
                case global::engineflats.ChallengeState.Pending:
                    if (_currentScriptName.HasValue)
                    {
                        LevelData challenge = _challengeData[_currentScriptName.Value];
                        _progress.UpdateProgress(progress, challenge.Metrics.Unit);
                        // Direction 1 draws the main bar reversed.
                        _mainBar.UpdateMainBar(progress, challenge.Metrics.Direction == 1);
                    }
                    else
                    {
                        _progress.UpdateProgress(progress, string.Empty);
                        _mainBar.UpdateMainBar(progress, false);
                    }

                    break;
            }
        }

        public override string GetPanelName()
        {
            return string.Empty;
        }

        #region Input
        public bool HandleInputAction(InputAction action)
        {
            // Cancel unticks the flyout, hides the details, pops this receiver and consumes the
            // action. Other actions pass through.
            if (action == InputAction.Cancel)
            {
                _mainBar.SetFlyoutToggleState(false);
                _detailPanel.SetActive(false);
                _inputHandler.PopReceiver(this);
                return true;
            }

            return false;
        }

        public void HandleStateChange(InputStateData state)
        {

        }

        public void OnFocusLost(InputStates states, FocusLostReason reason)
        {

        }

        public void OnFocus(InputStates states, FocusReason reason)
        {

        }

        public bool BlocksState(InputState state)
        {
            // Blocks no input states.
            return false;
        }
        #endregion

        protected override void Close_Impl()
        {
            // Pops only while the details are open, matching the push in OnFlyoutToggled.
            if (_detailPanel.activeSelf)
            {
                _inputHandler.PopReceiver(this);
            }
        }
    }
}
