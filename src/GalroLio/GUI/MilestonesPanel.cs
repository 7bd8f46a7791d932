/*
 * Drives a milestone track UI. It builds one pooled item per milestone from script data and marks
 * each item as completed, in progress or locked based on the upcoming index. It shows the selected
 * milestone's title, goal progress, message log and rewards in a detail flyout. Game state arrives
 * through MilestonesUpdated, which sets the upcoming milestone, then the progress, then plays any
 * new messages through a dialog. SetMode switches between none, detail view and dialog, and pushes
 * or pops this panel as an input receiver when detail view is entered or left, so Cancel can close
 * it. Initialize must run before LoadScriptData, which must run before any update.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DarkTonic.MasterAudio;

using TMPro;
using DG.Tweening;

using Utilities.Localization;

using Random = UnityEngine.Random;

namespace GalroLio.GUI
{
    /// <summary>
    /// Panel that owns the milestone flyout and its dialog; it also acts as the input receiver
    /// while the detail view is open.
    /// </summary>
    [GUIElement(Type = ElementType.Panel)]
    public class MilestonesPanel : GUIPanel, IInputReceiver
    {
        /// <summary>
        /// Callback interface handed to Initialize and kept in _control.
        /// </summary>
        public interface IControl
        {
            void NotifyContentDisplayResult(ContentDisplayResult result);
        }

        /// <summary>
        /// Display modes applied through SetMode: None hides both the details area and the dialog,
        /// DetailView shows the details area, and Dialog shows the message dialog.
        /// </summary>
        public enum Mode
        {
            None,
            DetailView,
            Dialog
        }

        private IControl _control;
        private SessionManager _session;

        [SerializeField] GUIButtonSimple _closeFlyoutButton = default;

        [Header("Overview")]
        [SerializeField] GameObject _areaDetails = default;
        
        [SerializeField] TextMeshProUGUI _milestoneTitle = default, _milestoneDescription = default;
        [SerializeField] ProgressBar _selectedMilestoneProgressBar = default;
        [SerializeField] RectTransform _milestonesContentRect = default;
        [SerializeField] GUIButtonSimple _milestoneNavL = default, _milestoneNavR = default;

        [Header("Main Bar")]
        [SerializeField] MilestoneMainBar _mainBar = default;
        [SerializeField] GameObject _progressBar = default, _completeBar = default;

        [Header("Rewards List")]
        [SerializeField] RectTransform _rewardsContentRect = default;
        [SerializeField] CraftingItem _rewardsListItem = default;
        /// <summary>
        /// Reward entries for the selected milestone, rebuilt by UpdateUnlockList on every
        /// selection once a session is set.
        /// </summary>
        private GUIList<CraftingItem> _rewardsList;

        [SerializeField] MilestoneDialog _dialog = default;

        private Milestones _milestones;

        /// <summary>
        /// The selected index is what the detail view shows, while the upcoming index is the
        /// milestone currently being worked on according to game state; the upcoming index is -1
        /// after ResetValues.
        /// </summary>
        private int _selectedMilestoneIndex = 0, _upcomingMilestoneIndex = 0;
        [SerializeField] MilestoneItem _milestoneItemPrefab = default;

        /// <summary>
        /// One item per milestone in script order, so a list index equals the milestone index in
        /// _milestones.Data.
        /// </summary>
        private GUIList<MilestoneItem> _milestoneList;
        private MilestoneData _selectedMilestone = null;

        [Header("Message Log")]
        [SerializeField] GameObject _messageLog = default;
        [SerializeField] RectTransform _milestoneMessageLogContentRect = default;
        private GUIList<MilestoneLogBubble> _messageList;
        [SerializeField] MilestoneLogBubble _milestoneLogBubbleItemPrefab = default;

        /// <summary>
        /// Progress toward the upcoming milestone's target; set to -1 by ResetValues so the first
        /// real value is never skipped by the equality check in SetCurrentProgress.
        /// </summary>
        private float _currentProgress = 0;
        /// <summary>
        /// Highest message index already shown for the upcoming milestone, or -1 when none has been
        /// shown; the in-progress message log lists messages 0 through this index.
        /// </summary>
        private int _lastReadMessageIndex = 0;

        [SerializeField] private UITheme _theme = default;

        /// <summary>
        /// Mode last applied by SetMode; it decides whether the input receiver must be pushed or
        /// popped on the next change.
        /// </summary>
        private Mode _currentPanelMode = Mode.None;

        public MilestonesPanel() { }

        /// <summary>
        /// Wires callbacks and creates the pooled lists; must run before LoadScriptData or
        /// MilestonesUpdated, since both use the lists created here.
        /// </summary>
        public void Initialize(MilestonesPanel.IControl control, SessionManager session)
        {
            _control = control;
            _session = session;

            ResetValues();

            _mainBar.Initialize(_milestoneItemPrefab);
            _mainBar.FlyoutToggled += OnFlyoutToggled;

            _closeFlyoutButton.OnClick.AddListener(OnFlyoutCloseButtonPressed);

            _milestoneList = new GUIList<MilestoneItem>(_milestonesContentRect, Utilities.Lifetime.Pooled(_milestoneItemPrefab, null));
            _rewardsList = new GUIList<CraftingItem>(_rewardsContentRect, Utilities.Lifetime.Pooled(_rewardsListItem, null));

            _messageList = new GUIList<MilestoneLogBubble>(_milestoneMessageLogContentRect, Utilities.Lifetime.Pooled(_milestoneLogBubbleItemPrefab, null));

            _milestoneNavL.OnClick.AddListener(OnMilestoneNavPressedL);
            _milestoneNavR.OnClick.AddListener(OnMilestoneNavPressedR);

            // When the dialog reports that its last message was read, the panel returns to
            // Mode.None.
            _dialog.Initialize();
            _dialog.OnLastMessageRead += LastMessageRead;

            // Starts with the progress bar showing; MilestonesUpdated swaps in the complete bar
            // once every milestone is passed.
            _progressBar.SetActive(true);
            _completeBar.SetActive(false);

            // _currentPanelMode is already None at this point, so no input receiver is pushed or
            // popped.
            SetMode(Mode.None);
        }

        /// <summary>
        /// Sets -1 sentinels so the next upcoming index, progress value and message batch are all
        /// treated as new, and the first upcoming index set afterwards plays no celebration sound.
        /// </summary>
        public void ResetValues()
        {
            _currentProgress = -1;
            _lastReadMessageIndex = -1;
            _upcomingMilestoneIndex = -1;
        }

        public void MilestonesUpdated(engineflats.MilestoneState milestoneFlat)
        {
            // An index equal to or past the milestone count means every milestone is done, for
            // example index 5 with 5 milestones; the complete bar then replaces the progress bar,
            // and nothing here switches it back.
            if (milestoneFlat.CurrentMilestoneIndex >= _milestoneList.Count)
            {
                _progressBar.SetActive(false);
                _completeBar.SetActive(true);
            }

            // This runs first because it clears the last-read index and sets the upcoming
            // milestone. TriggerDialog reads both of these.
            SetUpcomingMilestone(milestoneFlat.CurrentMilestoneIndex);
            SetCurrentProgress(milestoneFlat.ProgressToNextMilestone);

            // Copies the message indices out of the flat state into a plain array for
            // TriggerDialog.
            int[] indices = new int[milestoneFlat.ActiveMessageIndicesLength];
            for (int i = 0; i < milestoneFlat.ActiveMessageIndicesLength; i++)
            {
                indices[i] = milestoneFlat.ActiveMessageIndices(i);
            }
            TriggerDialog(indices);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }


        private void LastMessageRead()
        {
            SetMode(Mode.None);
        }

        public override string GetPanelName()
        {
            return string.Empty;
        }

        #region Population
        /// <summary>
        /// Rebuilds the milestone items from script data and resets the sentinels, so the next
        /// update fully reapplies state; clicking an item selects that milestone.
        /// </summary>
        public void LoadScriptData(Milestones milestones)
        {
            ResetValues();
            _milestones = milestones;
            _milestoneList.Clear();
            for (int i = 0; i < milestones.Data.Length; i++)
            {
                var item = _milestoneList.Add();
                item.Initialize(i);
                item.SetTooltip(milestones.Data[i].Title, milestones.Data[i].Goal.Description);
                item.OnItemClicked += MilestoneClicked;
            }
        }

        private void MilestoneClicked(int milestoneIndex)
        {
            SetSelectedMilestone(milestoneIndex);
        }

        /// <summary>
        /// Does nothing when the index is unchanged. Otherwise it restarts the message count for
        /// the new milestone, restates every item and selects the new milestone with a tween. For
        /// example, with 5 items and index 2, items 0 and 1 are completed, item 2 is in progress,
        /// and items 3 and 4 are locked. With index 5, all five items are completed and the
        /// selection clamps to item 4.
        /// </summary>
        public void SetUpcomingMilestone(int upcomingMilestoneIndex)
        {
            
            if (upcomingMilestoneIndex == _upcomingMilestoneIndex)
            {
                return;
            }
            // The sound plays only on a real change, not when the index moves away from the -1
            // sentinel after a reset or load.
            if (_upcomingMilestoneIndex != -1) { MasterAudio.PlaySoundAndForget("UI_EventCelebration_Intro_Milestone"); }
            _upcomingMilestoneIndex = upcomingMilestoneIndex;
            _lastReadMessageIndex = -1;

            for (int i = 0; i < _milestoneList.Count; i++)
            {
                if (i == _upcomingMilestoneIndex)
                {
                    _milestoneList[i].SetState(MilestoneItem.MilestoneItemState.inProgress);
                }
                else if (i > _upcomingMilestoneIndex)
                {
                    _milestoneList[i].SetState(MilestoneItem.MilestoneItemState.locked);
                }
                else
                {
                    _milestoneList[i].SetState(MilestoneItem.MilestoneItemState.completed);
                }
            }

            SetSelectedMilestone(_upcomingMilestoneIndex, true);
            _mainBar.UpdateUpcommingText(_milestones, _upcomingMilestoneIndex);
        }

        /// <summary>
        /// Moves one step right, staying on the last milestone at the end, and reselects it with a
        /// tween.
        /// </summary>
        private void OnMilestoneNavPressedR()
        {
            if (_selectedMilestoneIndex < _milestones.Data.Length - 1)
            {
                _selectedMilestoneIndex++;
            }
            SetSelectedMilestone(_selectedMilestoneIndex);
        }

        /// <summary>
        /// Moves one step left, stopping at 0, and reselects it with a tween.
        /// </summary>
        private void OnMilestoneNavPressedL()
        {
            if (_selectedMilestoneIndex > 0)
            {
                _selectedMilestoneIndex--;
            }
            SetSelectedMilestone(_selectedMilestoneIndex);
        }

        /// <summary>
        /// Central refresh for the detail view. It clamps the selection and updates the nav
        /// buttons, item scales and scroll position. It then fills the title, progress bar and
        /// message log in one of three ways, depending on whether the selection is the upcoming
        /// milestone, a later locked one or an earlier completed one. Finally it refreshes the main
        /// bar and, if a session is set, the reward list.
        /// </summary>
        private void SetSelectedMilestone(int milestoneSelection, bool tween = true)
        {
            // Clamping lets callers pass the -1 sentinel or an index past the end; for example, 5
            // with 5 milestones becomes 4.
            milestoneSelection = Mathf.Clamp(milestoneSelection, 0, _milestones.Data.Length - 1);

            // Left and right buttons
            _milestoneNavL.interactable = milestoneSelection > 0;
            _milestoneNavR.interactable = _milestones.Data.Length - 1 > milestoneSelection;


            _selectedMilestoneIndex = milestoneSelection;
            _selectedMilestone = _milestones.Data[milestoneSelection];

            // handle icon scale tweening
            for (int i = 0; i < _milestoneList.Count; i++)
            {
                // Running tweens are killed before new ones start, so an earlier scale or move
                // tween cannot finish on top of the new selection.
                _milestonesContentRect.DOKill();
                _milestoneList[i].transform.DOKill();
                _milestoneList[i].SetSelectedState(i == _selectedMilestoneIndex);
            }
            
            // handle background tweening
            if (tween)
            {
                for (int i = 0; i < _milestoneList.Count; i++)
                {
                    if (i == _selectedMilestoneIndex)
                    {
                        _milestoneList[i].transform.DOScale(1f, 0.2f).SetDelay(0.1f);
                    }
                    else
                    {
                        _milestoneList[i].transform.DOScale(0.6f, 0.2f).SetDelay(0.1f);
                    }
                }
                if (_selectedMilestoneIndex < _milestoneList.Count)
                {
                    // Moves the content so the selected item's local x lands at the content
                    // origin; for example, an item at x 300 moves the content to -300.
                    _milestonesContentRect.DOLocalMoveX(-_milestoneList[_selectedMilestoneIndex].transform.localPosition.x, 0.2f);
                }
                else
                {
                    _milestonesContentRect.DOLocalMoveX(-_milestoneList[_milestoneList.Count - 1].transform.localPosition.x, 0.2f);
                }
            }
            else
            {
                // Without tweening, scales are set at once and the content move is deferred by one
                // frame through the coroutine.
                for (int i = 0; i < _milestoneList.Count; i++)
                {
                    _milestoneList[i].transform.localScale = i != _selectedMilestoneIndex ? Vector2.one * 0.5f : Vector2.one;
                }
                StartCoroutine(SetOverviewPosDelayed());
            }

            _milestoneTitle.text = _selectedMilestone.Title;
            _milestoneDescription.text = _selectedMilestone.Goal.Description;

            _selectedMilestoneProgressBar.SetTextAlignment(TextAlignmentOptions.Center);
            _selectedMilestoneProgressBar.SetLabel(string.Empty);
            if (_selectedMilestoneIndex == _upcomingMilestoneIndex)
            {
                _selectedMilestoneProgressBar.SetTextColor((Color32)_theme.Dark);
                _selectedMilestoneProgressBar.SetProgress(_currentProgress, _selectedMilestone.Goal.Target, false);
                _selectedMilestoneProgressBar.SetProgressText(string.Format("{0}/{1} {2}", _currentProgress.ToString(), _selectedMilestone.Goal.Target, _selectedMilestone.Goal.Unit));

                // Rebuilds the log from messages 0 through _lastReadMessageIndex, so a value of 2
                // gives three bubbles; any index beyond the milestone's text array gets a
                // placeholder text and a default portrait.
                if (_lastReadMessageIndex >= 0)
                {
                    string[] messages = new string[_lastReadMessageIndex+1];
                    Sprite[] sprites = new Sprite[_lastReadMessageIndex + 1];
                    for (int i = 0; i < _lastReadMessageIndex+1; i++)
                    {
                        if (_selectedMilestone.MessageTexts.Length > i)
                        {
                            messages[i] = _selectedMilestone.MessageTexts[i];
                            sprites[i] = _selectedMilestone.MessagePortraits[i];
                        }
                        else
                        {
                            messages[i] = "Milestone message missing (check for count mismatch)";
                            sprites[i] = _assetCollection.Sprites.Find("portraits/kerry_default");
                        }
                    }

                    SetCurrentMessageLog( messages, sprites);
                }
                else
                {
                    SetCurrentMessageLog(null, null);
                }

            }
            else if(_selectedMilestoneIndex > _upcomingMilestoneIndex)
            {
                _selectedMilestoneProgressBar.SetTextColor((Color32)_theme.Dark);
                _selectedMilestoneProgressBar.SetProgress(0, _selectedMilestone.Goal.Target, false);
                if (_selectedMilestone.Goal.Target > 0)
                {
                    _selectedMilestoneProgressBar.SetProgressText(string.Format("{0} {1}", _selectedMilestone.Goal.Target, _selectedMilestone.Goal.Unit));
                }
                else
                {
                    _selectedMilestoneProgressBar.SetProgressText(string.Empty);
                }

                SetCurrentMessageLog(null, null);
            }
            else
            {
                // An earlier milestone is completed: the bar is full with white text, and the
                // whole message log is shown.
                _selectedMilestoneProgressBar.SetTextColor((Color32)_theme.White);
                _selectedMilestoneProgressBar.SetProgress(_selectedMilestone.Goal.Target, _selectedMilestone.Goal.Target, false);
                if (_selectedMilestone.Goal.Target > 0)
                {
                    _selectedMilestoneProgressBar.SetProgressText(string.Format("{0} {1}", _selectedMilestone.Goal.Target, _selectedMilestone.Goal.Unit));
                }
                else
                {
                    _selectedMilestoneProgressBar.SetProgressText(string.Empty);
                }

                SetCurrentMessageLog(_selectedMilestone.MessageTexts, _selectedMilestone.MessagePortraits);
            }
            _mainBar.UpdateMainBar(_milestones, _currentProgress, _upcomingMilestoneIndex);

            // Rewards need the session's asset database, so they are built only once a session is
            // set.
            if (_session != null)
            {
                UpdateUnlockList(_selectedMilestone);
            }
        }

        /// <summary>
        /// Waits one frame, then places the content so the selected item sits at its origin.
        /// </summary>
        IEnumerator SetOverviewPosDelayed()
        {
            yield return null;

            if (_selectedMilestoneIndex < _milestoneList.Count)
            {
                _milestonesContentRect.localPosition = new Vector2(-_milestoneList[_selectedMilestoneIndex].transform.localPosition.x, 0);
            }
            else
            {
                _milestonesContentRect.localPosition = new Vector2(-_milestoneList[_selectedMilestoneIndex].transform.localPosition.x, 0);
            }
        }

        /// <summary>
        /// Shows a batch of message indices for the upcoming milestone in the dialog. The batch's
        /// last index is stored as _lastReadMessageIndex, so an empty batch, or one ending on the
        /// same index again, is ignored. Missing texts get a placeholder and a default portrait,
        /// and missing highlights stay null.
        /// </summary>
        public void TriggerDialog(int[] messageIndicesToDisplay)
        {
            if (messageIndicesToDisplay.Length==0 || _lastReadMessageIndex == messageIndicesToDisplay[messageIndicesToDisplay.Length - 1] ) { return; }

            _lastReadMessageIndex = messageIndicesToDisplay[messageIndicesToDisplay.Length - 1];
            string[] messages = new string[messageIndicesToDisplay.Length];
            Sprite[] portraitSprites = new Sprite[messageIndicesToDisplay.Length];
            string[] highlights = new string[messageIndicesToDisplay.Length];
            // The messages are the upcoming milestone's, whichever one the player is viewing.
            MilestoneData upcomingMilestone = _milestones.Data[Mathf.Clamp(_upcomingMilestoneIndex, 0, _milestones.Data.Length - 1)];
            for (int i = 0; i < messageIndicesToDisplay.Length; i++)
            {
                int index = messageIndicesToDisplay[i];
                if ( upcomingMilestone.MessageTexts.Length > index)
                {
                    messages[i] = upcomingMilestone.MessageTexts[index];
                    // Portraits are read at the same index as texts, so the two arrays are
                    // expected to line up.
                    portraitSprites[i] =  upcomingMilestone.MessagePortraits[index];
                }
                else
                {
                    messages[i] = "Milestone message missing (check for count mismatch)";
                    portraitSprites[i] = _assetCollection.Sprites.Find("portraits/kerry_default");
                }
                // Add text highlights
                if (upcomingMilestone.MessageHighlights != null && upcomingMilestone.MessageHighlights.Length > index)
                {
                    highlights[i] = upcomingMilestone.MessageHighlights[index];
                }
            }

            // Switching to Dialog activates the dialog object before its texts are filled.
            SetMode(Mode.Dialog);
            _dialog.FillMessageTexts(messages, portraitSprites, highlights);
        }

        
        #endregion

        /// <summary>
        /// Clears and refills the log bubbles and moves the content back to zero; a null message
        /// array hides the log instead. Portraits are read at the same index as messages.
        /// </summary>
        private void SetCurrentMessageLog( string[] messages, Sprite[] portraits)
        {
            _messageList.Clear();
            _milestoneMessageLogContentRect.localPosition = Vector3.zero;
            if (messages == null)
            {
                _messageLog.SetActive(false);
                return;
            }
            _messageLog.gameObject.SetActive(true);
            
            for (int i = 0; i < messages.Length; i++)
            {
                var item = _messageList.Add();
                item.SetBubbleMessage(messages[i]);
                item.SetPortrait(portraits[i]);
            }
        }

        /// <summary>
        /// Skips a value equal to the stored one; otherwise it updates the selected bar only when
        /// that bar shows the upcoming milestone, then always updates the main bar.
        /// </summary>
        public void SetCurrentProgress(float current)
        {
            if (_currentProgress == current)
            {
                return;
            }
            _currentProgress = current;

            // The progress text is only drawn when the upcoming milestone is the one on screen. The
            // main bar always updates.
            if (_selectedMilestoneIndex == _upcomingMilestoneIndex)
            {
                _selectedMilestoneProgressBar.SetProgressText(string.Format("{0}/{1} {2}", _currentProgress.ToString(), _selectedMilestone.Goal.Target, _selectedMilestone.Goal.Unit));
                _selectedMilestoneProgressBar.SetProgress(_currentProgress, _selectedMilestone.Goal.Target, false);
            }
            _mainBar.UpdateMainBar(_milestones, _currentProgress, _upcomingMilestoneIndex);

        }

        #region State Handlers
        /* State handlers */
        private void OnFlyoutCloseButtonPressed()
        {
            // Handled as a user collapse, so it goes through the same path as the main bar's
            // toggle.
            OnFlyoutToggled(false, GUIToggle.ToggleReason.UserAction);
        }

        /// <summary>
        /// Toggles reported with reason Other are ignored and leave the mode unchanged.
        /// </summary>
        private void OnFlyoutToggled(bool expand, GUIToggle.ToggleReason reason)
        {
            if (reason == GUIToggle.ToggleReason.Other)
            {
                return;
            }

            SetExpandedState(expand);
        }

        /// <summary>
        /// Expanding opens the detail view. Collapsing goes to Mode.None while the dialog reports a
        /// dialog in progress, and to Mode.Dialog otherwise.
        /// </summary>
        private void SetExpandedState(bool expanded)
        {
            if (expanded)
            { // Show the milestone details
                SetMode(Mode.DetailView);
            }
            else
            {
                if (_dialog.DialogInProgress)
                {
                    SetMode(Mode.None);
                }
                else
                {
                    SetMode(Mode.Dialog);
                }
            }
        }

        /// <summary>
        /// Opens the detail view unless it is already open, which avoids refreshing the selection
        /// again.
        /// </summary>
        public void ExpandPanel()
        {
            if (_currentPanelMode != Mode.DetailView)
            {
                SetMode(Mode.DetailView);
            }
        }

        /// <summary>
        /// Applies visibility for the mode, and entering detail view always refreshes the selection
        /// without tweening. The input receiver is pushed only on a change into detail view and
        /// popped only on a change out of it, so pushes and pops stay paired.
        /// </summary>
        private void SetMode(Mode newMode)
        {
            _mainBar.SetFlyoutToggleState(newMode == Mode.DetailView);

            _areaDetails.SetActive(newMode == Mode.DetailView);
            _dialog.gameObject.SetActive(newMode == Mode.Dialog);

            if (newMode == Mode.DetailView)
            {
                SetSelectedMilestone(_selectedMilestoneIndex, false);
            }

            if (newMode != _currentPanelMode)
            {
                // Special case for Detail view since we are the only ones handling/owning that state
                if (newMode == Mode.DetailView)
                {
                    _session.InputHandler.PushReceiver(this);
                }
                else if (_currentPanelMode == Mode.DetailView)
                {
                    _session.InputHandler.PopReceiver(this);
                }
            }

            _currentPanelMode = newMode;
        }
        #endregion

        #region Rewards List Handling
        /// <summary>
        /// Adds one reward item per entry, each fading in 0.3 s after the previous slot, so the
        /// third reward starts after 0.6 s. Unlock and Custom rewards get a localized new tag in
        /// the warning color. Money rewards show the amount as their tag and put it in front of the
        /// tooltip text. Other icon types get an item with nothing set.
        /// </summary>
        private void UpdateUnlockList(MilestoneData milestone)
        {
            _rewardsList.Clear();
            int slot = 0;
            for (int i = 0; i < milestone.Rewards.Length; slot++, i++)
            {
                var newItem = _rewardsList.Add();
                switch (milestone.Rewards[i].IconType)
                {
                    case IconType.Unlock:
                        newItem.WithTag(Localizer.Instance["G_New"], true)
                            .WithTextColor(_theme.Warning)
                            .WithMaterialSprite(_session.GameDB.Assets.Sprites.Find(milestone.Rewards[i].IconPath))
                            .WithTooltip(milestone.Rewards[i].TooltipStringIdentifier)
                            .WithFadeInEffect(slot * 0.3f);
                        break;
                    case IconType.Money:
                        newItem.WithTag(milestone.Rewards[i].Parameter.ToSpaceSeparatedValue(), true)
                            .WithTextColor(_theme.White)
                            .WithMaterialSprite(_session.GameDB.Assets.Sprites.Find(milestone.Rewards[i].IconPath))
                            .WithTooltip(milestone.Rewards[i].Parameter + " " + milestone.Rewards[i].TooltipStringIdentifier)
                            .WithFadeInEffect(slot * 0.3f);
                        break;
                    case IconType.Custom:
                        newItem.WithTag(Localizer.Instance["G_New"], true)
                            .WithTextColor(_theme.Warning)
                            .WithMaterialSprite(_session.GameDB.Assets.Sprites.Find(milestone.Rewards[i].IconPath))
                            .WithTooltip(milestone.Rewards[i].TooltipStringIdentifier)
                            .WithFadeInEffect(slot * 0.3f);
                        break;
                }
            }
        }

        #endregion

        #region IInputReceiver
        // This panel now has to implement the input receiver so that we can handle things like close
        // from the cancel button.

        public bool HandleInputAction(InputAction action)
        {
            // Cancel closes the detail view: the main bar toggle is switched off, the panel
            // collapses, and the action is reported as handled; other actions pass through.
            if (action == InputAction.Cancel)
            {
                _mainBar.SetFlyoutToggleState(false);
                SetExpandedState(false);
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

        /// <summary>
        /// The panel never blocks any input state.
        /// </summary>
        public bool BlocksState(InputState state)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// On close, the receiver that was pushed for detail view is popped if that view is open.
        /// </summary>
        protected override void Close_Impl()
        {
            if (_currentPanelMode == Mode.DetailView)
            {
                _session.InputHandler.PopReceiver(this);
            }
        }
    }
}
