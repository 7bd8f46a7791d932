/*
 * Drives the game's main and pause menu: buttons for starting, loading, saving and leaving
 * sessions, slide-in side panels, the campaign map view, profile selection and the opening
 * disclaimer. Initialize wires every button to a handler and then shows the disclaimer in the
 * out-of-session layout. Session changes arrive through OnSessionStarted and OnSessionTerminated,
 * which route through SwitchMenuState and UpdateButtonStates to decide which buttons are shown.
 * Game actions go out through the nested IControl. Two input receivers share the menu's
 * IsSessionRunning and IsMidAnimation flags so Cancel opens or closes the menu only while a
 * session runs and no fade is in progress.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using GalroLio.Assets;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities.Localization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Misc)]
    public class MainMenu : MonoBehaviour, IMainMenu
    {
        /// <summary>
        /// Menu layout mode kept in _menuState; its default value is OutsideSession, and changes go
        /// through SwitchMenuState so the map view is shown or hidden on the right transitions.
        /// </summary>
        public enum State
        {
            OutsideSession,
            DuringSession,
            CampaignMap
        }

        /// <summary>
        /// Kind of session last started from this menu; UpdateButtonStates reads it only while the
        /// state is DuringSession, to pick between the load/save-as buttons and the back-to-map
        /// button.
        /// </summary>
        public enum SessionType
        {
            Campaign,
            Freeplay
        }

        /// <summary>
        /// Passed to IControl.StartGame; this class itself uses only Singleplayer, Multiplayer and
        /// Join.
        /// </summary>
        public enum StartMode
        {
            Singleplayer = 0,
            SingleplayerWithMod = 1,
            Join = 2,
            Multiplayer = 3,
            MainMenu = 4
        }

        /// <summary>
        /// Receiver exposed through ShowMenuHandler: it only reacts to Cancel, which opens the menu
        /// when a session is running and no fade is playing.
        /// </summary>
        public class ShowMenuInputReceiver : IInputReceiver
        {
            private readonly MainMenu _mainMenu;

            public ShowMenuInputReceiver(MainMenu mainMenu, InputHandler handler, InputBlocker blocker)
            {
                _mainMenu = mainMenu;
            }

            bool IInputReceiver.HandleInputAction(InputAction action)
            {
                // Returning true marks Cancel as consumed; every other action returns false and is
                // left for other receivers.
                if (action == InputAction.Cancel && _mainMenu.IsSessionRunning && !_mainMenu.IsMidAnimation)
                {
                    _mainMenu.Activate();
                    return true;
                }

                return false;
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

            /// <summary>
            /// Reports every input state as blocked while this receiver is in place.
            /// </summary>
            bool IInputReceiver.BlocksState(InputState state)
            {
                return true;
            }
        }

        /// <summary>
        /// Pushed onto the input handler once the menu has fully faded in, and popped again on
        /// Deactivate and ExitSession; while active it swallows all input.
        /// </summary>
        public class InputBlocker : IInputReceiver
        {
            private readonly MainMenu _mainMenu;

            public InputBlocker(MainMenu mainMenu, InputHandler handler)
            {
                _mainMenu = mainMenu;
            }

            bool IInputReceiver.HandleInputAction(InputAction action)
            {
                // Cancel closes the menu only during a session, so the out-of-session menu cannot
                // be dismissed this way; the IsMidAnimation check keeps a second Cancel from
                // starting an opposite fade before the current one finishes.
                if (action == InputAction.Cancel && _mainMenu.IsSessionRunning && !_mainMenu.IsMidAnimation)
                {
                    _mainMenu.Deactivate();
                }

                // Always true, even for actions it does not act on, so no input reaches receivers
                // below the menu.
                return true;
            }

            void IInputReceiver.HandleStateChange(InputStateData state)
            {
            }

            void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
            {
            }

            void IInputReceiver.OnFocusLost(
                InputStates states,
                FocusLostReason reason)
            {
                // The blocker must stay on top of the input stack while the menu is open; being
                // overshadowed by another receiver is treated as an error and throws.
                if (reason == FocusLostReason.OverShadowed)
                {
                    throw new Exception("You must not install another input handler atop the main menu blocker.");
                }
            }

            bool IInputReceiver.BlocksState(InputState state)
            {
                return true;
            }
        }

        /// <summary>
        /// Starts at OutsideSession, so the SwitchMenuState call at the end of Initialize changes
        /// no map view and only refreshes buttons.
        /// </summary>
        private MainMenu.State _menuState;

        private MainMenu.SessionType _sessionType;

        private MenuMapManager _menuMapManager;

        /// <summary>
        /// Level index read from the "lastplayedlevel" profile value (default 1) and selected on
        /// the map when it opens; StartChallenge writes that value.
        /// </summary>
        private int _currentPlayedLevel;

        [Header("Buttons"), SerializeField]
        private GUIButtonMainmenu _singleBtn;

        [SerializeField]
        private GUIButtonMainmenu _headstartBtn;

        [SerializeField]
        private GUIButtonMainmenu _levelsBtn;

        [SerializeField]
        private GUIButtonMainmenu _multiBtn;

        [SerializeField]
        private GUIButtonMainmenu _saveBtn;

        [SerializeField]
        private GUIButtonMainmenu _saveAsBtn;

        [SerializeField]
        private GUIButtonMainmenu _loadBtn;

        [SerializeField]
        private GUIButtonMainmenu _joinBtn;

        [SerializeField]
        private GUIButtonMainmenu _settingsBtn;

        [SerializeField]
        private GUIButtonMainmenu _aboutBtn;

        [SerializeField]
        private GUIButtonMainmenu _backToMapBtn;

        [SerializeField]
        private GUIButtonMainmenu _quitSessionBtn;

        [SerializeField]
        private GUIButtonMainmenu _quitGameBtn;

        [SerializeField]
        private GUIButtonMainmenu _resumeBtn;

        /// <summary>
        /// Full-area button behind the side panels; its image only receives raycasts while a panel
        /// is open, so a click outside the panel closes it.
        /// </summary>
        [SerializeField]
        private UnityEngine.UI.Button _outsideButton;

        [SerializeField]
        private CanvasGroup _buttonsCanvasGroup;

        private Image _outsideButtonImage;

        [Header("Elements"), SerializeField]
        private TMP_Text _version;

        [SerializeField]
        private RectTransform _main;

        [SerializeField]
        private ChooseSaveLoadFile _chooseLoad;

        [SerializeField]
        private MainMenu_Freeplay _freeplayChoice;

        [SerializeField]
        private LevelOverview _levelOverview;

        [SerializeField]
        private AboutText _about;

        [SerializeField]
        private Settings _settings;

        [SerializeField]
        private MainMenu_Newsticker _newsticker;

        [SerializeField]
        private GameObject _infoBox;

        [SerializeField]
        private CanvasGroup _infoBoxCanvasGroup;

        [SerializeField]
        private MainMenu_Changelog _changelog;

        [SerializeField]
        private GameObject _disclaimerBox;

        [SerializeField]
        private GUIButton _disclaimerBoxButton;

        [SerializeField]
        private GameObject _introBox;

        [Header("Profile Selection"), SerializeField]
        private ProfileSlot _currentProfile;

        [SerializeField]
        private ProfileList _profileList;

        private CanvasGroup _canvasGroup;

        /// <summary>
        /// The side panel currently slid out, or null; ShowContent sets it together with
        /// _currentButton and HideCurrentContent clears both.
        /// </summary>
        private GameObject _currentContent;

        /// <summary>
        /// Main-menu button shown as locked in for the open panel; the locked-in bar is placed at
        /// its height.
        /// </summary>
        private GUIButtonMainmenu _currentButton;

        [SerializeField]
        private GameObject _lockedInBar;

        public RectTransform gameSavedNotification;

        private RectTransform _levelOverviewRect;

        /// <summary>
        /// Created in InitializeInputBlockers and shared with ShowMenuHandler.
        /// </summary>
        private MainMenu.InputBlocker _inputBlocker;

        private InputHandler _inputHandler;

        private MainMenu.IControl _control;

        private Dictionary<string, LevelData> _levels;

        private AssetCollection _assets;

        private ModalDialogPanel _modalDialog;

        private ProfileEditor _profileEditor;

        /// <summary>
        /// One-shot action run after the next main-menu environment load, then cleared.
        /// </summary>
        private Action _onEnvironmentLoadedCallback;

        [SerializeField]
        [SoundGroup]
        public string CloseMenuSound = "UI_Options_Close";

        [SerializeField]
        [SoundGroup]
        public string OpenMenuSound = "UI_Options_Open";

        public IInputReceiver ShowMenuHandler { get; private set; }

        /// <summary>
        /// The setter prefixes "v", so setting "1.2" shows "v1.2"; the getter returns the shown
        /// text with the prefix, so writing back a value just read would give "vv1.2".
        /// </summary>
        public string VersionLabel
        {
            get
            {
                return _version.text;
            }
            set
            {
                _version.text = "v" + value;
            }
        }

        /// <summary>
        /// Delegates to the controller, so it throws if read before Initialize has stored it.
        /// </summary>
        public bool IsSessionRunning
        {
            get
            {
                return _control.IsSessionRunning();
            }
        }

        /// <summary>
        /// Sets up the menu once: stores services, hooks each button, prepares the profile widgets
        /// and input receivers, finds the map manager, then enters OutsideSession and shows the
        /// disclaimer. _control is stored first because UpdateButtonStates reads it for the save
        /// button.
        /// </summary>
        public void Initialize(InputHandler inputHandler, MainMenu.IControl controller, GameAssetDB assetDB, AssetCollection assets, DynamicImageGenerator characterImageGenerator, ModalDialogPanel modalDialog, ProfileEditor profileEditor, Dictionary<string, LevelData> levels)
        {
            _control = controller;
            VersionLabel = GameRoot.GetVersion();
            _canvasGroup = base.GetComponent<CanvasGroup>();
            base.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            _canvasGroup.alpha = 1f;
            BlurredBackground.SharpenBackground(false);
            // The level overview starts hidden; ShowMapMenu activates it when its slide-in tween
            // starts.
            _levelOverviewRect = _levelOverview.GetComponent<RectTransform>();
            _levelOverview.gameObject.SetActive(false);
            _levelsBtn.OnClick.AddListener(() => {
                this.SwitchMenuState(MainMenu.State.CampaignMap);
            });
            _singleBtn.OnClick.AddListener(new UnityAction(this.ChooseFreeplay));
            _headstartBtn.OnClick.AddListener(new UnityAction(this.HeadstartGame));
            _multiBtn.OnClick.AddListener(new UnityAction(this.StartMultiplayerGame));
            _loadBtn.OnClick.AddListener(new UnityAction(this.ChooseLoadFile));
            _saveBtn.OnClick.AddListener(new UnityAction(this.SaveGame));
            _saveAsBtn.OnClick.AddListener(new UnityAction(this.ChooseSaveFile));
            _joinBtn.OnClick.AddListener(new UnityAction(this.JoinGame));
            _settingsBtn.OnClick.AddListener(new UnityAction(this.ToggleSettings));
            _aboutBtn.OnClick.AddListener(new UnityAction(this.ToggleAbout));
            _backToMapBtn.OnClick.AddListener(new UnityAction(this.ExitSessionToMap));
            _quitSessionBtn.OnClick.AddListener(new UnityAction(this.ExitSession));
            _resumeBtn.OnClick.AddListener(new UnityAction(this.Deactivate));
            // The dialog, assets and controller are read when the button is clicked, so _assets
            // and _modalDialog being assigned further down in Initialize is enough.
            _quitGameBtn.OnClick.AddListener(() => {
                _modalDialog.ShowDialog("msg_really_quit_title".Localize(), this._assets.Sprites.Find("icons_common/questionmark"), "msg_really_quit_message".Localize(), new UnityAction[]
                {
                    new UnityAction(this._control.QuitToDesktop),
                    new UnityAction(this._modalDialog.Close)
                }, new string[]
                {
                    "G_Yes".Localize(),
                    "G_No".Localize()
                }, null, true);
            });
            // Clicks on the backdrop close any open panel and the profile list.
            this._outsideButton.onClick.AddListener(new UnityAction(this.OutsideButtonClicked));
            this._newsticker.Initialize("newsticker.json");
            this._changelog.Initialize("changelog.json");
            this._assets = assets;
            this._modalDialog = modalDialog;
            this._profileEditor = profileEditor;
            this._profileList.Initialize(assetDB, characterImageGenerator);
            // Choosing a slot in the list selects it; the list's edit action is wired to the
            // profile deletion prompt.
            this._profileList.SlotSelected += new Action<int>(this.OnProfileSelected);
            this._profileList.SlotEditPressed += new Action<int>(this.OnProfileDeletionRequested);
            this._profileList.gameObject.SetActive(false);
            // PlayerPrefs.GetInt returns 0 when "lastprofile" was never saved, so slot 0 is shown
            // by default; OnProfileSelected stores this key.
            int @int = PlayerPrefs.GetInt("lastprofile");
            this._profileList.SetCurrentSlot(@int);
            this._currentProfile.Initialize(@int, assetDB, this._control.GetCharacterImageGenerator());
            this._currentProfile.OnSlotSelected += new Action<int>(this.ToggleProfileList);
            this._currentProfile.OnSlotEditPressed += new Action<int>(this.EditProfile);
            this._levels = levels;
            this._outsideButtonImage = this._outsideButton.GetComponent<Image>();
            // No panel is open yet, so clicks pass through the backdrop button.
            this._outsideButtonImage.raycastTarget = false;
            this.InitializeInputBlockers(inputHandler);
            this.UpdateButtonStates();
            // A missing map manager is only logged here; ShowMapMenu tries the lookup again before
            // using it.
            this._menuMapManager = (MenuMapManager)UnityEngine.Object.FindObjectOfType(typeof(MenuMapManager));
            if (this._menuMapManager == null)
            {
                Debug.LogError("[MainMenu.Initialize] ERROR: MenuMapManager not found!");
            }
            else
            {
                this._menuMapManager.Initialize();
            }
            this.SwitchMenuState(MainMenu.State.OutsideSession);
            // The disclaimer hides the main buttons, newsticker and profile until its button is
            // pressed.
            this.ShowDisclaimer(true);
        }

        /// <summary>
        /// Only transitions into or out of CampaignMap animate anything; e.g. DuringSession to
        /// OutsideSession just updates the field and the buttons, while OutsideSession to
        /// CampaignMap runs ShowMapMenu before the field changes.
        /// </summary>
        public void SwitchMenuState(MainMenu.State newState)
        {
            if (newState == MainMenu.State.CampaignMap && this._menuState != MainMenu.State.CampaignMap)
            {
                this.ShowMapMenu();
            }
            else if (newState != MainMenu.State.CampaignMap && this._menuState == MainMenu.State.CampaignMap)
            {
                this.HideMapMenu();
            }
            this._menuState = newState;
            this.UpdateButtonStates();
        }

        public void OnSessionStarted()
        {
            this.SwitchMenuState(MainMenu.State.DuringSession);
        }

        public void OnSessionTerminated()
        {
            this.SwitchMenuState(MainMenu.State.OutsideSession);
        }

        /// <summary>
        /// Bound to the backdrop button, which only gets raycasts while a panel is open.
        /// </summary>
        private void OutsideButtonClicked()
        {
            this.HideCurrentContent();
            this._profileList.gameObject.SetActive(false);
        }

        public void InitializeInputBlockers(InputHandler inputHandler)
        {
            this._inputHandler = inputHandler;
            this._inputBlocker = new MainMenu.InputBlocker(this, this._inputHandler);
            // The show-menu receiver is exposed for others to install; this class pushes and pops
            // only the blocker.
            this.ShowMenuHandler = new MainMenu.ShowMenuInputReceiver(this, this._inputHandler, this._inputBlocker);
        }

        /// <summary>
        /// Refreshes both panels that list savegames, whichever is on screen.
        /// </summary>
        public void ShowExistingSavegames(SavegameInfo[] savegames)
        {
            this._chooseLoad.ShowExistingSavegames(savegames);
            this._freeplayChoice.ShowExistingSavegames(savegames);
        }

        /// <summary>
        /// Stores the chosen level index in the profile so the map reselects it next time, then
        /// hands the level to the controller.
        /// </summary>
        private void StartChallenge(LevelData challenge)
        {
            this._sessionType = MainMenu.SessionType.Campaign;
            this.ShowOffSessionElements(false);
            ProfileHelper.SetValue<int>("lastplayedlevel", challenge.LevelIndex);
            this._control.StartChallengeGame(challenge);
        }

        /// <summary>
        /// Each start method sets _sessionType before asking the controller to start, so the
        /// buttons shown during that session match it; ShowOffSessionElements(false) also closes
        /// any open panel.
        /// </summary>
        private void StartSingleGame()
        {
            this._sessionType = MainMenu.SessionType.Freeplay;
            this.ShowOffSessionElements(false);
            this._control.StartGame(MainMenu.StartMode.Singleplayer, false);
        }

        private void HeadstartGame()
        {
            this._sessionType = MainMenu.SessionType.Freeplay;
            this.ShowOffSessionElements(false);
            this._control.StartHeadstartGame();
        }

        private void StartMultiplayerGame()
        {
            this._sessionType = MainMenu.SessionType.Freeplay;
            this.ShowOffSessionElements(false);
            this._control.StartGame(MainMenu.StartMode.Multiplayer, false);
        }

        public void JoinGame()
        {
            this._sessionType = MainMenu.SessionType.Freeplay;
            this.ShowOffSessionElements(false);
            // Join is the only start here that passes true for the login window.
            this._control.StartGame(MainMenu.StartMode.Join, true);
        }

        /// <summary>
        /// Looks up the map manager anew on each load and initializes it, then runs the pending
        /// callback once and clears it, so each load needs its own SetOnEnvironmentLoadedCallback.
        /// </summary>
        public void OnMainMenuEnvironmentLoaded(string envName)
        {
            this._menuMapManager = (MenuMapManager)UnityEngine.Object.FindObjectOfType(typeof(MenuMapManager));
            this._menuMapManager.Initialize();
            if (this._onEnvironmentLoadedCallback != null)
            {
                this._onEnvironmentLoadedCallback();
                this._onEnvironmentLoadedCallback = null;
            }
        }

        /// <summary>
        /// Replaces any callback still pending.
        /// </summary>
        public void SetOnEnvironmentLoadedCallback(Action callback)
        {
            this._onEnvironmentLoadedCallback = callback;
        }

        /// <summary>
        /// Switches to the campaign view: the main buttons slide off left, then the level overview
        /// slides in from the right, and the map manager moves to its campaign mode with the last
        /// played level selected.
        /// </summary>
        private void ShowMapMenu()
        {
            if (this._menuMapManager == null)
            {
                this._menuMapManager = (MenuMapManager)UnityEngine.Object.FindObjectOfType(typeof(MenuMapManager));
                if (this._menuMapManager == null)
                {
                    Debug.LogError("[MainMenu.ShowMapMenu] ERROR: MenuMapManager not found!");
                    return;
                }
                this._menuMapManager.Initialize();
            }
            // The intro box appears only if no level has progress; e.g. one level with a stored
            // "<ScriptName>_progress" of 3 stops the loop and keeps the box hidden.
            bool showInfoBox = true;

            foreach(LevelData data in _levels.Values)
            {
                int progress = ProfileHelper.GetIntValue(data.ScriptName + "_progress", 0);
                if(progress > 0)
                {
                    showInfoBox = false; break;
                }
            }

            this.ShowOffSessionElements(false);
            // Stops clicks on the main buttons while they slide away.
            this._buttonsCanvasGroup.blocksRaycasts = false;
            this._newsticker.gameObject.SetActive(false);
            // The main buttons take 0.5 s to reach x = -460 and are deactivated when done; the
            // overview waits those 0.5 s, starts at x = 528 and slides to x = -80, so the two
            // moves run one after the other.
            this._main.DOAnchorPosX(-460f, 0.5f, false).OnComplete(delegate
            {
                this._main.gameObject.SetActive(false);
                this._introBox.SetActive(showInfoBox);
            });
            this._levelOverviewRect.anchoredPosition = new Vector3(528f, 0f);
            this._levelOverviewRect.DOAnchorPosX(-80f, 0.5f, false).SetDelay(0.5f).OnStart(delegate
            {
                this._levelOverview.gameObject.SetActive(true);
            });
            this._levelOverview.Initialize(this._assets, new Action(this.HideCurrentContent), new Action<LevelData>(this.StartChallenge), new Action<string>(this.LoadSingleSaveGame), new Action(this.OnCloseOverviewClicked), this, this._modalDialog);
            this._levelOverview.UpdateChallengeData(this._levels);
            this._menuMapManager.SetMode(MenuMapState.CampaignMap, true);
            this._menuMapManager.UpdateChallengeData(this._levels);
            // Map selections forward to the level overview; this subscription is removed in
            // OnCloseOverviewClicked.
            this._menuMapManager.OnLevelSelected += new MenuMapManager.LevelSelectedAction(this.OnLevelSelectedOnMap);
            this._currentPlayedLevel = ProfileHelper.GetIntValue("lastplayedlevel", 1);
            this._menuMapManager.SelectLevel(this._currentPlayedLevel, true);
        }

        /// <summary>
        /// Unsubscribes before leaving the map state so map selections stop reaching the hidden
        /// overview.
        /// </summary>
        private void OnCloseOverviewClicked()
        {
            this._menuMapManager.OnLevelSelected -= new MenuMapManager.LevelSelectedAction(this.OnLevelSelectedOnMap);
            this.SwitchMenuState(MainMenu.State.OutsideSession);
        }

        /// <summary>
        /// Reverse of ShowMapMenu: the overview slides back to x = 528 in 0.5 s and is then hidden
        /// with the info box and newsticker restored, while the main buttons wait 0.5 s and slide
        /// back to x = 120.
        /// </summary>
        private void HideMapMenu()
        {
            this._buttonsCanvasGroup.blocksRaycasts = true;
            this._levelOverviewRect.DOAnchorPosX(528f, 0.5f, false).OnComplete(delegate
            {
                this._infoBox.gameObject.SetActive(true);
                this._newsticker.gameObject.SetActive(true);
                this._levelOverview.gameObject.SetActive(false);
            });
            this._main.DOAnchorPosX(120f, 0.5f, false).SetDelay(0.5f).OnStart(delegate
            {
                this._main.gameObject.SetActive(true);
            });
            this._menuMapManager.SetMode(MenuMapState.MainMenu, true);
        }

        private void OnLevelSelectedOnMap(CampaignMap_Level.Type levelType, string scriptName, bool isUnlocked)
        {
            this._levelOverview.SetSelectedLevel(levelType, scriptName, isUnlocked);
        }

        /// <summary>
        /// Toggles the shared load/save panel: if it is already open, for either loading or saving,
        /// this call closes it instead.
        /// </summary>
        private void ChooseLoadFile()
        {
            bool flag = !this._chooseLoad.gameObject.activeSelf;
            if (flag)
            {
                // Callbacks are replaced on each open because ChooseSaveFile reuses the same panel
                // with a save callback.
                this._chooseLoad.OnSaveLoad = new ChooseSaveLoadFile.SaveLoadAction(this.LoadGame);
                this._chooseLoad.OnDeleteSavegame = new Action<string>(this.DeleteSaveGame);
                this._chooseLoad.Initialize(Localizer.Instance["BTN_Load"], Localizer.Instance["LBL_Load_which_file"], ChooseSaveLoadFile.SaveLoad.Load);
                SavegameInfo[] localSavegames = this._control.GetLocalSavegames();
                this._chooseLoad.ShowExistingSavegames(localSavegames);
                this.ShowContent(this._chooseLoad.gameObject, this._singleBtn);
            }
            else
            {
                this.HideCurrentContent();
            }
        }

        /// <summary>
        /// Toggles the freeplay panel, which offers a new single game or loading a local savegame.
        /// </summary>
        private void ChooseFreeplay()
        {
            bool flag = !this._freeplayChoice.gameObject.activeSelf;
            if (flag)
            {
                this._freeplayChoice.OnLoad = new MainMenu_Freeplay.SaveLoadAction(this.LoadGame);
                this._freeplayChoice.OnDeleteSavegame = new Action<string>(this.DeleteSaveGame);
                this._freeplayChoice.Initialize(new Action(this.StartSingleGame));
                SavegameInfo[] localSavegames = this._control.GetLocalSavegames();
                this._freeplayChoice.ShowExistingSavegames(localSavegames);
                this.ShowContent(this._freeplayChoice.gameObject, this._singleBtn);
            }
            else
            {
                this.HideCurrentContent();
            }
        }

        /// <summary>
        /// Opens the shared panel in save mode with an empty list and asks the controller for
        /// remote savegames; if the panel is already open it closes.
        /// </summary>
        private void ChooseSaveFile()
        {
            bool flag = !this._chooseLoad.gameObject.activeSelf;
            if (flag)
            {
                this._chooseLoad.OnSaveLoad = new ChooseSaveLoadFile.SaveLoadAction(this.SaveGameAs);
                this._chooseLoad.OnDeleteSavegame = new Action<string>(this.DeleteSaveGame);
                this._chooseLoad.Initialize(Localizer.Instance["BTN_Save"], Localizer.Instance["LBL_Name_savegame"], ChooseSaveLoadFile.SaveLoad.Save);
                this._chooseLoad.ShowExistingSavegames(null);
                this._control.SendGetRemoteSavegames();
                this.ShowContent(this._chooseLoad.gameObject, this._saveAsBtn);
            }
            else
            {
                this.HideCurrentContent();
            }
        }

        /// <summary>
        /// Freeplay load from the panels; passes false for the login window and for single-save.
        /// </summary>
        private void LoadGame(string savegame, bool asMultiplayer)
        {
            this._sessionType = MainMenu.SessionType.Freeplay;
            this._infoBox.gameObject.SetActive(false);
            this._control.LoadGame(savegame, asMultiplayer, false, false);
        }

        /// <summary>
        /// Campaign load handed to the level overview; the only load here that passes true for
        /// single-save.
        /// </summary>
        private void LoadSingleSaveGame(string savegame)
        {
            this._sessionType = MainMenu.SessionType.Campaign;
            bool asMultiplayer = false;
            bool server = false;
            bool singleSave = true;
            this._control.LoadGame(savegame, asMultiplayer, server, singleSave);
        }

        /// <summary>
        /// Refreshes the buttons after saving so the save button's interactable state follows
        /// HasSavegame.
        /// </summary>
        private void SaveGameAs(string savegame, bool asMultiplayer)
        {
            this._control.SaveGame(savegame);
            this.UpdateButtonStates();
        }

        /// <summary>
        /// Quick save, passing no name to the controller.
        /// </summary>
        private void SaveGame()
        {
            this._control.SaveGame(null);
        }

        /// <summary>
        /// Asks for confirmation; "Yes" deletes and, only if the controller reports success,
        /// refreshes both savegame lists with the current local files; the dialog closes in either
        /// case.
        /// </summary>
        private void DeleteSaveGame(string filename)
        {
            Sprite icon = this._assets.Sprites.Find("icons_common/warning_red");
            this._modalDialog.ShowDialog(Localizer.Instance["TITLE_Delete_Savegame"], icon, string.Format("{0}\n{1}", Localizer.Instance["LBL_Delete_Savegame_Really"], filename), new UnityAction[]
            {
                delegate
                {
                    if (this._control.DeleteSaveGame(filename))
                    {
                        SavegameInfo[] localSavegames = this._control.GetLocalSavegames();
                        this._chooseLoad.ShowExistingSavegames(localSavegames);
                        this._freeplayChoice.ShowExistingSavegames(localSavegames);
                    }
                    this._modalDialog.Close();
                },
                new UnityAction(this._modalDialog.Close)
            }, new string[]
            {
                Localizer.Instance["BTN_Yes_Delete"],
                Localizer.Instance["BTN_Cancel"]
            }, new UnityAction(this._modalDialog.Close), false);
        }

        private void ToggleSettings()
        {
            bool flag = !this._settings.gameObject.activeSelf;
            if (flag)
            {
                this._settings.Initialize();
                this.ShowContent(this._settings.gameObject, this._settingsBtn);
            }
            else
            {
                this.HideCurrentContent();
            }
        }

        /// <summary>
        /// Slides the open panel left by its own width, e.g. a 600-wide panel to local x = -600
        /// over 0.3 s, and restores the dimmed elements. Safe to call with nothing open.
        /// </summary>
        private void HideCurrentContent()
        {
            if (this._currentContent != null)
            {
                float width = this._currentContent.GetComponent<RectTransform>().rect.width;
                // Copied to a local because _currentContent is cleared at once and a following
                // ShowContent may set a new panel before this tween completes; the callback must
                // hide the old one.
                GameObject retractedContent = this._currentContent;
                this._currentContent.transform.DOLocalMoveX(-width, 0.3f, false).OnComplete(delegate
                {
                    retractedContent.SetActive(false);
                });
                BlurredBackground.SharpenBackground(false);
                this._newsticker.CanvasGroup.DOFade(1f, 0.3f);
                this._infoBoxCanvasGroup.DOFade(1f, 0.3f);
                this._infoBoxCanvasGroup.interactable = true;
                this._currentProfile.gameObject.SetActive(true);
                this._currentContent = null;
            }
            if (this._currentButton != null)
            {
                this._lockedInBar.SetActive(false);
                this._currentButton.IsLockedIn = false;
                this._currentButton = null;
            }
            this._outsideButtonImage.raycastTarget = false;
        }

        /// <summary>
        /// Opens one panel at a time: any open panel is retracted first, the button is locked in,
        /// the background blurs and the newsticker, info box and profile fade out or hide.
        /// </summary>
        private void ShowContent(GameObject pContent, GUIButtonMainmenu menuButton)
        {
            this.HideCurrentContent();
            menuButton.IsLockedIn = true;
            this._lockedInBar.SetActive(true);
            BlurredBackground.BlurBackground(false);
            this._newsticker.CanvasGroup.DOFade(0f, 0.3f);
            this._infoBoxCanvasGroup.DOFade(0f, 0.3f);
            this._infoBoxCanvasGroup.interactable = false;
            this._currentProfile.gameObject.SetActive(false);
            this._profileList.gameObject.SetActive(false);
            // The bar is moved to the button's height and grows from zero width over 0.3 s.
            this._lockedInBar.transform.localPosition = new Vector3(0f, menuButton.transform.localPosition.y, 0f);
            this._lockedInBar.transform.localScale = new Vector3(0f, 1f, 1f);
            this._lockedInBar.transform.DOScaleX(1f, 0.3f);
            this._currentContent = pContent;
            this._currentButton = menuButton;
            // The panel starts one width off to the left and slides to x = 0 over 0.3 s, mirroring
            // HideCurrentContent.
            this._currentContent.transform.localPosition = new Vector2(-this._currentContent.GetComponent<RectTransform>().rect.width, 0f);
            this._currentContent.SetActive(true);
            this._currentContent.transform.DOLocalMoveX(0f, 0.3f, false);
            // Lets backdrop clicks reach OutsideButtonClicked while the panel is open.
            this._outsideButtonImage.raycastTarget = true;
        }

        /// <summary>
        /// Shows or hides the info box and current profile; hiding also closes the profile list,
        /// and any open panel is closed in both cases.
        /// </summary>
        private void ShowOffSessionElements(bool visible)
        {
            this.HideCurrentContent();
            this._infoBox.gameObject.SetActive(visible);
            this._currentProfile.gameObject.SetActive(visible);
            if (!visible)
            {
                this._profileList.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Restores the out-of-session elements, pops the blocker so input reaches the game again,
        /// then asks the controller to quit.
        /// </summary>
        public void ExitSession()
        {
            this.ShowOffSessionElements(true);
            this._newsticker.gameObject.SetActive(true);
            this._inputHandler.PopReceiver(this._inputBlocker);
            this._control.QuitSession();
        }

        public void ExitSessionToMap()
        {
            // The post-session action is set before ExitSession so it is already registered when
            // the controller quits.
            this._control.SetPostSessionAction(PostSessionActionManager.ActionType.OpenCampaignMap, null);
            this.ExitSession();
        }

        public void ExitGame()
        {
            this._control.QuitToDesktop();
        }

        public void ToggleAbout()
        {
            bool flag = !this._about.gameObject.activeSelf;
            if (flag)
            {
                this._about.Reset();
                this.ShowContent(this._about.gameObject, this._aboutBtn);
            }
            else
            {
                this.HideCurrentContent();
            }
        }

        /// <summary>
        /// Resets the listed buttons, then sets visibility from state and session type: outside a
        /// session the profile, levels, single and about buttons show; during a Campaign session
        /// save, resume, back-to-map and quit-session show; a Freeplay session adds load and
        /// save-as instead of back-to-map. The multiplayer, headstart, settings and quit-game
        /// buttons keep their active state.
        /// </summary>
        private void UpdateButtonStates()
        {
            this._singleBtn.ResetButton(true);
            this._headstartBtn.ResetButton(true);
            this._levelsBtn.ResetButton(true);
            this._multiBtn.ResetButton(true);
            this._saveBtn.ResetButton(true);
            this._saveAsBtn.ResetButton(true);
            this._loadBtn.ResetButton(true);
            this._joinBtn.ResetButton(true);
            this._settingsBtn.ResetButton(true);
            this._aboutBtn.ResetButton(true);
            this._quitSessionBtn.ResetButton(true);
            this._quitGameBtn.ResetButton(true);
            this._resumeBtn.ResetButton(true);
            this._currentProfile.gameObject.SetActive(this._menuState == MainMenu.State.OutsideSession);
            this._levelsBtn.gameObject.SetActive(this._menuState == MainMenu.State.OutsideSession);
            this._singleBtn.gameObject.SetActive(this._menuState == MainMenu.State.OutsideSession);
            // The join button is hidden in every state.
            this._joinBtn.gameObject.SetActive(false);
            this._aboutBtn.gameObject.SetActive(this._menuState == MainMenu.State.OutsideSession);
            this._loadBtn.gameObject.SetActive(this._menuState == MainMenu.State.DuringSession && this._sessionType == MainMenu.SessionType.Freeplay);
            this._saveBtn.gameObject.SetActive(this._menuState == MainMenu.State.DuringSession);
            // The save button's interactable state is refreshed only when a controller is present.
            if (this._control != null)
            {
                this._saveBtn.interactable = this._control.HasSavegame();
            }
            this._saveAsBtn.gameObject.SetActive(this._menuState == MainMenu.State.DuringSession && this._sessionType == MainMenu.SessionType.Freeplay);
            this._resumeBtn.gameObject.SetActive(this._menuState == MainMenu.State.DuringSession);
            this._backToMapBtn.gameObject.SetActive(this._menuState == MainMenu.State.DuringSession && this._sessionType != MainMenu.SessionType.Freeplay);
            this._quitSessionBtn.gameObject.SetActive(this._menuState == MainMenu.State.DuringSession);
        }

        /// <summary>
        /// Fades the menu in over 0.4 s from alpha 0 and pauses the game at once; the input blocker
        /// is pushed only when the fade completes, via ToggleMenuVisibility(true).
        /// </summary>
        public void Activate()
        {
            MasterAudio.PlaySoundAndForget(this.OpenMenuSound, 1f, null, 0f, null, null);
            this._canvasGroup.alpha = 0f;
            base.gameObject.SetActive(true);
            this.IsMidAnimation = true;
            this._canvasGroup.DOFade(1f, 0.4f).OnComplete(delegate
            {
                this.ToggleMenuVisibility(true);
            });
            this._control.SendPauseGame(true);
        }

        /// <summary>
        /// Pops the blocker immediately, fades out over 0.4 s and unpauses; on completion
        /// ToggleMenuVisibility(false) deactivates the menu and resets its panels.
        /// </summary>
        public void Deactivate()
        {
            MasterAudio.PlaySoundAndForget(this.CloseMenuSound, 1f, null, 0f, null, null);
            this.HideCurrentContent();
            this._inputHandler.PopReceiver(this._inputBlocker);
            this._currentContent = null;
            this._currentButton = null;
            this.IsMidAnimation = true;
            this._canvasGroup.DOFade(0f, 0.4f).OnComplete(delegate
            {
                this.ToggleMenuVisibility(false);
            });
            this._control.SendPauseGame(false);
        }

        /// <summary>
        /// True from the start of a fade in Activate or Deactivate until ToggleMenuVisibility runs;
        /// both input receivers ignore Cancel while it is set.
        /// </summary>
        public bool IsMidAnimation { get; private set; }

        private void ToggleMenuVisibility(bool visible)
        {
            if (visible)
            {
                // Moves the menu to draw above its siblings before the blocker takes input.
                base.transform.SetAsLastSibling();
                this._inputHandler.PushReceiver(this._inputBlocker);
            }
            else
            {
                this.HideCurrentContent();
                BlurredBackground.SharpenBackground(true);
                base.gameObject.SetActive(false);
                // Puts the main button column back and hides every side panel, so the next
                // Activate opens on the plain menu.
                this._main.gameObject.SetActive(true);
                this._about.gameObject.SetActive(false);
                this._settings.gameObject.SetActive(false);
                this._chooseLoad.gameObject.SetActive(false);
                this._freeplayChoice.gameObject.SetActive(false);
                this._lockedInBar.SetActive(false);
            }
            this.IsMidAnimation = false;
        }

        /// <summary>
        /// DOComplete finishes any running tweens first, so repeated saves start from a settled
        /// position; the notice then slides to y = -50 over 1 s and, after a 5 s delay, back to 0
        /// over 1 s.
        /// </summary>
        public void ShowGameSaved()
        {
            this.gameSavedNotification.DOComplete(false);
            this.gameSavedNotification.DOAnchorPosY(-50f, 1f, false);
            this.gameSavedNotification.DOAnchorPosY(0f, 1f, false).SetDelay(5f);
        }

        public void SetToTop()
        {
            base.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Shows or hides the disclaimer, toggling the main buttons, newsticker, profile and info
        /// box the opposite way.
        /// </summary>
        private void ShowDisclaimer(bool show)
        {
            this._disclaimerBox.gameObject.SetActive(show);
            this._main.gameObject.SetActive(!show);
            this._newsticker.gameObject.SetActive(!show);
            this._currentProfile.gameObject.SetActive(!show);
            this._infoBoxCanvasGroup.alpha = (float)(show ? 0 : 1);
            this._infoBoxCanvasGroup.blocksRaycasts = !show;
            if (show)
            {
                // Pressing the disclaimer button calls this method with false, which removes all
                // listeners from that button again.
                this._disclaimerBoxButton.OnClick.AddListener(delegate
                {
                    this.ShowDisclaimer(false);
                });
                BlurredBackground.BlurBackground(false);
            }
            else
            {
                this._disclaimerBoxButton.OnClick.RemoveAllListeners();
                BlurredBackground.SharpenBackground(false);
            }
        }

        /// <summary>
        /// The slot index is ignored; the same current-profile button opens and closes the list.
        /// </summary>
        private void ToggleProfileList(int slotIndex)
        {
            this._profileList.gameObject.SetActive(!this._profileList.gameObject.activeSelf);
        }

        /// <summary>
        /// An existing profile is activated, an empty slot opens the editor; either way the slot is
        /// stored as "lastprofile", shown as current and the list closes.
        /// </summary>
        private void OnProfileSelected(int slotIndex)
        {
            if (DLLInterface.HasProfile(slotIndex))
            {
                DLLInterface.ActivateProfile(slotIndex);
            }
            else
            {
                this.EditProfile(slotIndex);
            }
            PlayerPrefs.SetInt("lastprofile", slotIndex);
            this._currentProfile.ChangeSlotIndex(slotIndex);
            this._profileList.SetCurrentSlot(slotIndex);
            this._profileList.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the whole menu while the editor runs; the subscription is removed in
        /// OnProfileEditingDone, so each edit gets one callback.
        /// </summary>
        private void EditProfile(int slotIndex)
        {
            base.gameObject.SetActive(false);
            this._profileEditor.ProfileEditingDone += new Action<int>(this.OnProfileEditingDone);
            this._profileEditor.EditProfile(slotIndex, -1);
        }

        private void OnProfileEditingDone(int slotIndex)
        {
            this._profileEditor.ProfileEditingDone -= new Action<int>(this.OnProfileEditingDone);
            base.gameObject.SetActive(true);
            // The list and current slot are refreshed on the next frame instead of right away.
            ExecutionDelayer.Instance.ExecuteNextFrame(delegate
            {
                this._profileList.UpdateList();
                this._currentProfile.UpdateSlotData();
            });
        }

        /// <summary>
        /// Confirms before removing the profile in that slot; on "Yes" the slot is removed, the
        /// dialog closes and the list and current slot are refreshed.
        /// </summary>
        private void OnProfileDeletionRequested(int slotIndex)
        {
            Sprite icon = this._assets.Sprites.Find("icons_common/warning_red");
            this._modalDialog.ShowDialog(Localizer.Instance["TITLE_Delete_Profile"], icon, Localizer.Instance["LBL_Delete_Profile_Really"], new UnityAction[]
            {
                delegate
                {
                    DLLInterface.RemoveProfile(slotIndex);
                    this._modalDialog.Close();
                    this._profileList.UpdateList();
                    this._currentProfile.UpdateSlotData();
                    this._profileList.gameObject.SetActive(false);
                },
                new UnityAction(this._modalDialog.Close)
            }, new string[]
            {
                Localizer.Instance["BTN_Yes_Delete"],
                Localizer.Instance["BTN_Cancel"]
            }, new UnityAction(this._modalDialog.Close), false);
        }

        /// <summary>
        /// Operations the menu needs from the game; MainMenu only calls these and holds no session
        /// state of its own beyond _menuState and _sessionType.
        /// </summary>
        public interface IControl
        {
            bool HasSavegame();

            void StartGame(MainMenu.StartMode mode, bool useLoginWindow);

            void StartHeadstartGame();

            void StartChallengeGame(LevelData challenge);

            void LoadGame(string savePath, bool asMultiplayer, bool useLoginWindow, bool singleSave = false);

            void SaveGame(string savegame);

            /// <summary>
            /// The returned flag decides whether DeleteSaveGame refreshes the savegame lists.
            /// </summary>
            bool DeleteSaveGame(string savegame);

            void SetPostSessionAction(PostSessionActionManager.ActionType action, BackendThreadManager.StartParams actionParameter);

            void QuitSession();

            void QuitToDesktop();

            SavegameInfo[] GetLocalSavegames();

            void SendGetRemoteSavegames();

            void SendPauseGame(bool pause);

            /// <summary>
            /// Read through IsSessionRunning by both input receivers to gate Cancel.
            /// </summary>
            bool IsSessionRunning();

            DynamicImageGenerator GetCharacterImageGenerator();
        }
    }
}
