/*
 * Wires the player's statusbar to the running session. The constructor builds the child
 * controllers for time, money and brand, subscribes to employee and success-token state changes
 * and to the session's pause and time-scale events, and attaches a handler to each statusbar
 * button. Mode bar changes close the other docked windows and open the chosen one. Each window has
 * its own WindowHandle, so opening a window that is already open reuses it, and its controller is
 * created only on the first open. The pause and fast-forward buttons only send requests; icons and
 * indicators change when the session raises the matching events.
 */
using FlatBuffers;

using engineflats;

using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Controller for the player statusbar
    /// </summary>
    public class StatusbarController
    {
        private TimeDisplayController _time;
        private SessionManager _session;
        /// <summary>
        /// Used only to switch the pause post-processing profile in PauseStateChanged.
        /// </summary>
        private FollowCamera _mainCamera;
        /// <summary>
        /// Kept as a reference only; MoneyDisplayController does its work through state callbacks
        /// it registers in its own constructor.
        /// </summary>
        private readonly MoneyDisplayController _money;
        private readonly CompanyBrandDisplayController _brand;

        /// <summary>
        /// the fastforward multiplier
        /// </summary>
        private const byte FF_TIMESCALE_1 = 3;
        //The window-Handle of the player balance
        private WindowHandle _windowHandleBalance = new WindowHandle();
        //The window-Handle of the success dossier
        private WindowHandle _windowHandleSuccess = new WindowHandle();
        //The window-Handle of the construction window
        private WindowHandle _windowHandleConstruction = new WindowHandle();
        //The window-Handle of the logistics window
        private WindowHandle _windowHandleLogistics = new WindowHandle();
        //The window-Handle of the employee window
        private WindowHandle _windowHandleEmployee = new WindowHandle();
        //The window-Handle of the Personnel window
        private WindowHandle _windowHandlePersonnel = new WindowHandle();
        //The window-Handle of the Musicplayer window
        private WindowHandle _windowHandleMusicPlayer = new WindowHandle();
        //The window-Handle of the Info Browser window
        private WindowHandle _windowHandleInfoBrowser = new WindowHandle();

        public StatusbarController(SessionManager session, Statusbar statusbar)
        {
            // GUI has to be assigned first, because Initialize, the child controllers and the
            // listeners below all read parts of the statusbar.
            GUI = statusbar;
            GUIVisible = true;
            _session = session;
            _mainCamera = session.MainCamera;

            GUI.Initialize(_session);

            // TimeDisplayController replays the stored game-time state at once, so the date shows
            // immediately; DoUpdate forwards each frame to this instance.
            _time = new TimeDisplayController(session, session.GameTimeManager, statusbar.Time);
            _money = new MoneyDisplayController(session, statusbar.Money, session.Player.CompanyID);
            _brand = new CompanyBrandDisplayController(session.StateSync, session.AssetDB.BrandingAssets, session.Player.CompanyID, statusbar.Brand);

            // Created and deleted callbacks get only an entity id, so they share the count-only
            // handler. Updates carry a buffer and have their own handler, which also just
            // recounts.
            _session.StateSync.RegisterStateUpdateCallback(StateType.Employee, EmployeeStateUpdated);
            _session.StateSync.RegisterStateCreatedCallback(StateType.Employee, EmployeeCountUpdated);
            _session.StateSync.RegisterStateDeletedCallback(StateType.Employee, EmployeeCountUpdated);

            _session.StateSync.RegisterStateUpdateCallback(StateType.SuccessTokenStateType, SuccessTokenUpdated);
            _session.StateSync.RegisterStateDeletedCallback(StateType.SuccessTokenStateType, SuccessTokenDeleted);
            // Fills the success points text from the token states already stored. The handler
            // reads neither argument, so zero and null are harmless here.
            SuccessTokenUpdated(0, null);

            _session.GamePauseStateChanged += PauseStateChanged;
            _session.GameTimeScaleChanged += TimeScaleChanged;

            GUI.PauseButton.OnClick.AddListener(TogglePauseButtonPressed);
            GUI.FastForwardButton.OnClick.AddListener(ToggleFastForwardButtonPressed);
            GUI.ButtonOpenBalanceWindow.OnClick.AddListener(OpenBalanceWindow);
            GUI.ButtonOpenSuccessWindow.OnClick.AddListener(OpenSuccessDossierWindow);
            GUI.ButtonOpenMusicPlayer.OnClick.AddListener(OpenMusicPlayerWindow);
            GUI.ButtonOpenInfoBrowser.OnClick.AddListener(OpenInfoBrowserWindow);
            GUI.ButtonOpenMenu.OnClick.AddListener(OpenIngameMenu);
            GUI.ModeBar.ModeChanged += OnModeChanged;
            // Seeds the mode bar's employee count from the states already stored; the employee
            // callbacks registered above keep it current afterwards.
            GUI.ModeBar.CurrentEmployeeCount = _session.StateSync.GetStatesOfType(StateType.Employee).States.Count;
        }

        /// <summary>
        /// Set once, in the constructor.
        /// </summary>
        public Statusbar GUI { get; private set; }

        /// <summary>
        /// Update status bar time display for current frame
        /// </summary>
        public void DoUpdate()
        {
            // Must be called every frame; the time controller refills the day progress from the
            // time manager's DayPassed.
            _time.DoUpdate();
        }

        //mode bar state changed event
        private void OnModeChanged(Modebar.ModeBarState state)
        {
            // Each docked mode closes the other two docked windows before opening its own. For
            // example, switching from construction to logistics closes construction and employee,
            // then opens logistics. Collapsed closes all three; employees opens with employee id
            // 0.
            switch (state)
            {
                case Modebar.ModeBarState.construction:
                    _windowHandleLogistics.CloseWindow(_session.WindowManager);
                    _windowHandleEmployee.CloseWindow(_session.WindowManager);
                    OpenConstructionWindow();
                    break;
                case Modebar.ModeBarState.logistics:
                    _windowHandleConstruction.CloseWindow(_session.WindowManager);
                    _windowHandleEmployee.CloseWindow(_session.WindowManager);
                    OpenLogisticsEditWindow();
                    break;
                case Modebar.ModeBarState.employees:
                    _windowHandleLogistics.CloseWindow(_session.WindowManager);
                    _windowHandleConstruction.CloseWindow(_session.WindowManager);
                    OpenEmployeeWindow(0);
                    break;
                case Modebar.ModeBarState.collapsed:
                    _windowHandleLogistics.CloseWindow(_session.WindowManager);
                    _windowHandleConstruction.CloseWindow(_session.WindowManager);
                    _windowHandleEmployee.CloseWindow(_session.WindowManager);
                    break;
            }
        }

        /// <summary>
        /// Recounts all employee states instead of adding or subtracting one, so creation and
        /// deletion can share this handler. The count is not filtered by company.
        /// </summary>
        private void EmployeeCountUpdated(uint entityID)
        {
            GUI.ModeBar.CurrentEmployeeCount = _session.StateSync.GetStatesOfType(StateType.Employee).States.Count;
        }

        private void OpenIngameMenu()
        {
            _session.RootTransform.GetComponent<GameRoot>().MainMenu.Activate();
        }

        private void OpenBalanceWindow()
        {
            // OpenWindow sets isOpen to true when the window was already open. In that case no
            // second controller is bound to the same panel. The new controller is not stored here.
            bool isOpen;
            var panel = _windowHandleBalance.OpenWindow<BalancePanel>(
                _session.WindowManager, _session.GUIElements.Panels.Get<BalancePanel>(), out isOpen);
            if (!isOpen)
            {
                new BalancePanelControl(_session, panel);
            }
        }

        private void OpenSuccessDossierWindow()
        {
            bool isOpen;
            // Follows the same open-or-reuse pattern as the balance window, passing the company id
            // from PlayerData.
            var component = _windowHandleSuccess.OpenWindow<SuccessDossier>(
                _session.WindowManager, _session.GUIElements.Panels.Get<SuccessDossier>(), out isOpen);
            if (!isOpen)
            {
                new SuccessDossierControl(component, _session.PlayerData.Value.CompanyID, _session);
            }
        }

        private void OpenMusicPlayerWindow()
        {
            bool isOpen;
            // The music player is opened without any controller.
            var component = _windowHandleMusicPlayer.OpenWindow<MusicplayerPanel>(
                _session.WindowManager, _session.GUIElements.Panels.Get<MusicplayerPanel>(), out isOpen);
        }

        private void OpenInfoBrowserWindow()
        {
            bool isOpen;
            var panel = _windowHandleInfoBrowser.OpenWindow<InfoBrowserPanel>(
                _session.WindowManager, _session.GUIElements.Panels.Get<InfoBrowserPanel>(), out isOpen);
            if (!isOpen)
            {
                // Unlike the other windows, this controller is handed to the panel through
                // SetControl.
                panel.SetControl(new InfoBrowserControl(panel, _session));
            }
        }

        private void OpenConstructionWindow()
        {
            bool isOpen;
            // Construction, logistics and employee windows all open DockedLeft, which is why
            // OnModeChanged closes the others first.
            var panel = _windowHandleConstruction.OpenWindow<ConstructionPanel>(
                _session.WindowManager, _session.GUIElements.Panels.Get<ConstructionPanel>(), out isOpen, WindowManager.SpecialPosition.DockedLeft);
            if (!isOpen)
            {
                // The mode bar is told about the panel only when the window is newly opened.
                GUI.ModeBar.SetCurrentPanel(panel);
                ConstructionModeData constructionModeData = _session.GameState.MainGame.InteractionState.Construction.ConstructionModeData;
                new ConstructionPanelController(constructionModeData, panel, _session.StateSync, _session);
            }
        }

        // Exposed for Scripted Tour interface.
        public void OpenBalanceWindowExternally()
        {
            OpenBalanceWindow();
        }
        // Exposed for Scripted Tour interface.
        public void OpenSuccessDossierWindowExternally()
        {
            OpenSuccessDossierWindow();
        }

        // Exposed for Scripted Tour interface.
        public void OpenConstructionWindowExternally()
        {
            // If setting the mode bar state already opened the window through OnModeChanged, the
            // following call finds it open and creates no second controller.
            GUI.ModeBar.SetState(Modebar.ModeBarState.construction, true);
            OpenConstructionWindow();
        }

        private void OpenLogisticsEditWindow()
        {
            bool isOpen;
            var panel = _windowHandleLogistics.OpenWindow<LogisticsEditPanel>(
                _session.WindowManager, _session.GUIElements.Panels.Get<LogisticsEditPanel>(), out isOpen, WindowManager.SpecialPosition.DockedLeft);
            if (!isOpen)
            {
                GUI.ModeBar.SetCurrentPanel(panel);
                new LogisticsEditPanelControl(panel, _session);
            }
        }

        /// <summary>
        /// Public and not tied to the mode bar; it uses its own handle, so it is not closed by mode
        /// changes.
        /// </summary>
        public void OpenPersonnelWindow()
        {
            bool isOpen;
            var panel = _windowHandlePersonnel.OpenWindow<PersonnelPanel>(
                _session.WindowManager, _session.GUIElements.Panels.Get<PersonnelPanel>(), out isOpen);
            if (!isOpen)
            {
                new PersonnelPanelControl(panel, _session);
            }
        }

        // Exposed for Scripted Tour interface.
        public void OpenLogisticsEditWindowExternally()
        {
            GUI.ModeBar.SetState(Modebar.ModeBarState.logistics, true);
            OpenLogisticsEditWindow();
        }

        private void OpenEmployeeWindow(uint employeeID)
        {
            bool isOpen;
            var panel = _windowHandleEmployee.OpenWindow<EmployeePanel>(
                _session.WindowManager, _session.GUIElements.Panels.Get<EmployeePanel>(), out isOpen, WindowManager.SpecialPosition.DockedLeft);

            if (!isOpen)
            {
                GUI.ModeBar.SetCurrentPanel(panel);
                new EmployeePanelControl(panel, _session);
            }
            // Runs whether or not the window was already open, so an external call with a
            // different id reselects that employee in the open window.
            panel.SetSelectedEmployee(employeeID);
        }

        // Exposed for Scripted Tour interface.
        public void OpenEmployeeWindowExternally(uint employeeID)
        {
            GUI.ModeBar.SetState(Modebar.ModeBarState.employees, true);
            OpenEmployeeWindow(employeeID);
        }

        private void EmployeeStateUpdated(uint entityID, ByteBuffer stateBuf)
        {
            // Ignores the buffer and recounts, the same as EmployeeCountUpdated.
            GUI.ModeBar.CurrentEmployeeCount = _session.StateSync.GetStatesOfType(StateType.Employee).States.Count;
        }

        /// <summary>
        /// Ignores its arguments and rebuilds the total from every success-token state, so updates
        /// and deletions share it.
        /// </summary>
        private void SuccessTokenUpdated(uint entityID, ByteBuffer stateBuf)
        {
            var successTokenCount = 0;
            foreach (var item in _session.StateSync.GetStatesOfType(StateType.SuccessTokenStateType).States)
            {
                //skip if not owned by player
                if (!_session.StateSyncHelper.IsEntityPartOfCompany(item.Key, _session.PlayerData.Value.CompanyID))
                {
                    continue;
                }
                var token = SuccessTokenState.GetRootAsSuccessTokenState(item.Value);
                // A token counts only while its DropTime is below its AwardTime. For example,
                // tokens worth 5 and 3 that both pass this check show "8"; a third token with
                // AwardTime 100 and DropTime 120 adds nothing.
                if (token.DropTime >= token.AwardTime)
                {
                    continue;
                }
                successTokenCount += token.SuccessValue;
            }
            GUI.SuccessPointsText.text = successTokenCount.ToString();

        }

        private void SuccessTokenDeleted(uint entityID)
        {
            // The null buffer is never read by the recount.
            SuccessTokenUpdated(entityID, null);
        }

        /// <summary>
        /// is the GUI currently visible?
        /// </summary>
        public bool GUIVisible { get; private set; }

        /// <summary>
        /// change the visibility of the statusbar
        /// </summary>
        /// <param name="visible"></param>
        public void SetVisibility(bool visible)
        {
            GUIVisible = visible;
            // Deactivating the GameObject hides the whole statusbar, including its buttons.
            GUI.gameObject.SetActive(visible);
        }

        //toggle button was pressed, request pause state change
        private void TogglePauseButtonPressed()
        {
            // While fast-forwarding, the first press returns to normal speed instead of pausing;
            // only a press at normal speed toggles pause.
            if (_session.TimeManager.Timescale > 1.0f)
            {
                _session.MsgSender.SendFastForwardMessage(1);
            }
            else
            {

                bool isPaused = _session.TimeManager.IsPaused;
                _session.MsgSender.SendPauseMessage(!isPaused);
            }

        }

        //toggle fastforward is pressed, request fastforward change
        private void ToggleFastForwardButtonPressed()
        {
            // Toggles between timescale 1 and FF_TIMESCALE_1 (3); any scale above 1 counts as
            // fast-forward.
            if (_session.TimeManager.Timescale > 1.0f)
            {
                _session.MsgSender.SendFastForwardMessage(1);
            }
            else
            {
                _session.MsgSender.SendFastForwardMessage(FF_TIMESCALE_1);
            }
        }

        //update GUI on pause status changed
        private void PauseStateChanged(bool currentlyPaused)
        {
            // if the game is paused, update the GUI accordingly
            UnityEngine.Sprite mainCameraSprite;
            // The icon shows the action a press would take: play while paused, pause while
            // running.
            if (currentlyPaused)
            {
                //show the 'play' icon
                mainCameraSprite = _session.AssetCollection.Sprites.Find("icons_common/play");
            }
            else
            {
                //show the 'pause' icon
                mainCameraSprite = _session.AssetCollection.Sprites.Find("icons_common/pause");
            }

            GUI.PauseButton.SetButtonIcon(mainCameraSprite);
            GUI.PauseIndicatorFrame.SetActive(currentlyPaused);
            // The camera's pause post-processing profile follows the pause state.
            _mainCamera.SetPostProcessingProfile(PostProcessSetting.Pause, currentlyPaused);
        }

        //update GUI on time scale change
        private void TimeScaleChanged(float timescale)
        {
            // Above 1 the pause button shows the play icon. At 1 or below the icon is not reset
            // here; the pause button's icon is otherwise set only by PauseStateChanged.
            if (timescale > 1.0f)
            {
                GUI.PauseButton.SetButtonIcon(_session.AssetCollection.Sprites.Find("icons_common/play"));
            }
            GUI.FastForwardButtonIndicator.SetActive(timescale > 1.0f);
        }

        public void SetGating(UIGatingManager.State gatingState)
        {
            // Gating is only forwarded; the statusbar view decides what each state enables.
            GUI.SetGating(gatingState);
        }
    }
}
