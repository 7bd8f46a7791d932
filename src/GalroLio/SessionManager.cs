/*
 * Holds every subsystem of a running game session and wires them together. Initialize stores the
 * shared references, creates the save, time, messaging and ID services, and subscribes to incoming
 * packages. StartGame then builds the game database, the state, GUI and gameplay managers in
 * dependency order, puts the game state into waiting for the player, and raises GameStarted.
 * Incoming packages are dispatched by type, and the player's spawn message starts a coroutine that
 * fills the PlayerData future once the player's company state is known. DoUpdate and DoLateUpdate
 * rely on objects made in StartGame, and OnTerminated unhooks events and notifies objects
 * registered for the session lifetime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using GalroLio.Backend;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio
{
    // ---------------------------------------------------------------------- //
    // SessionManager
    // Acts as the main manager of the game after it was started
    // -> Receiving and distributing data
    // -> Saving gamestates
    // ---------------------------------------------------------------------- //
    public class SessionManager : MonoBehaviour
    {
        #region <<<< PUBLIC INTERFACE >>>>

        public GameStateManager GameState { get; private set; }

        public FollowCamera MainCamera { get; private set; }

        /// <summary>
        /// Returns null until the player's data has been set through the future, so callers that
        /// need the player right away must check for null or wait on PlayerData.
        /// </summary>
        public PlayerData Player
        {
            get
            {
                if (!PlayerData.HasValue)
                    return null;
                return PlayerData.Value;
            }
        }

        // Use this for later access of the PlayerData
        public Future<PlayerData> PlayerData { get; private set; }
        /// <summary>
        /// Write side of the PlayerData future. It is created together with the future in
        /// Initialize and used once, in the player setup coroutine.
        /// </summary>
        private Future<PlayerData>.Setter _playerDataSetter;

        // Networking and messaging
        public Connection Connection { get; private set; }
        public MessageSender MsgSender { get; private set; }
        public EventReceiver EventReceiver { get; private set; }
        public StateSynchronizer StateSync { get; private set; }
        public StateSyncHelper StateSyncHelper { get; private set; }
        public StatRequestSender StatRequests { get; private set; }

        // GUI
        public WindowManager WindowManager { get; private set; }
        public LogisticsWidgetsManager LogisticsWidgets { get; private set; }
        public InfoOverlayManager InfoOverlays { get; private set; }
        public TimeManager TimeManager { get; private set; }
        public GUIToolTipManager Tooltips { get; private set; }

        /// <summary>
        /// A public field rather than a property; Initialize overwrites it with the collection
        /// passed in.
        /// </summary>
        public AssetCollection AssetCollection;

        // Events
        public event Action GameStarted
        {
            // The public events only forward subscriptions to the private backing events, so
            // outside code can subscribe and unsubscribe but only this class can raise them.
            add { GameStartedImpl += value; }
            remove
            {
                GameStartedImpl -= value;
            }
        }

        public event Action GameLeft
        {
            add { GameLeftImpl += value; }
            remove
            {
                GameLeftImpl -= value;
            }
        }

        public event Action<bool> GamePauseStateChanged
        {
            add { GamePauseStateChangedImpl += value; }
            remove
            {
                GamePauseStateChangedImpl -= value;
            }
        }

        public event Action<float> GameTimeScaleChanged
        {
            add { GameTimeScaleChangedImpl += value; }
            remove
            {
                GameTimeScaleChangedImpl -= value;
            }
        }

        /// <summary>
        /// Registered objects receive OnSessionEnded in registration order when OnTerminated runs.
        /// The list does not reject duplicates, so an object registered twice is notified twice.
        /// </summary>
        public void RegisterAtSession(ISessionLifetime lifetimedObject)
        {
            _sessionLifetimedObjects.Add(lifetimedObject);
        }

        /// <summary>
        /// Only raises GameLeft; this method itself tears nothing down, which is left to
        /// subscribers and to OnTerminated.
        /// </summary>
        public void LeaveSession()
        {
            GameLeftImpl();
        }

        #endregion // Public Interface

        // ---------------------------------------------------------------------- //

        #region <<<< INITIALIZATION AND WINDING DOWN >>>>

        public void Initialize(
            FollowCamera mainCamera,
            InputHandler inputHandler, MouseInput mouseInput,
            GameAssetDB assetDB,
            AssetCollection assetCollection,
            GUIElementsCollection guiElements,
            FollowCamera camera,
            GUIToolTipManager tooltips,
            Connection connection,
            EnvironmentVisuals environments,
            Dictionary<string, LevelData> levels,
            PostSessionActionManager postSessionActions,
            DynamicImageGenerator characterImageGenerator,
            ModalDialogPanel modalDialog,
            string savegame = null)
        {
            // Set global references
            //?CAUTION: This is imperative as the currently active manager is accessed statically everywhere!

            MainCamera = mainCamera;
            InputHandler = inputHandler;
            MouseInput = mouseInput;
            AssetDB = assetDB;
            GUIElements = guiElements;
            AssetCollection = assetCollection;
            FollowCameraSetup = camera;
            Tooltips = tooltips;
            // The future starts empty here. The setter is kept for the player setup coroutine,
            // which fills it after the spawn message and the company state have both arrived.
            PlayerData = Future<PlayerData>.Create(out _playerDataSetter);

            SaveManager = new SaveManager();
            SaveManager.Initialize(this);
            SaveManager.Savegame = savegame;

            TimeManager = new TimeManager();
            // Pause and time-scale changes from the time manager pass through this class, which
            // filters them by game state before raising the public events.
            TimeManager.OnPauseChanged += TimeManagerOnOnPauseChanged;
            TimeManager.OnTimeScaleChanged += TimeManagerOnTimeScaleChanged;

            // Logging is set up before StartGame because the state managers created there receive
            // the log IDs chosen here.
            InitializeSessionLog();
            FileLogger.SetTimeManager(TimeManager);

            Connection = connection;
            // Subscribing here means packages can arrive before StartGame has run. The package
            // handler therefore only touches services created in Initialize, and player setup
            // waits in a coroutine.
            Connection.OnPackagesArrived += PackageReceived;

            // Initialize Messaging
            MsgSender = new MessageSender(Connection);
            EventReceiver = new EventReceiver(Connection);
            StateSync = new StateSynchronizer();
            StateSyncHelper = new StateSyncHelper();
            StateSyncHelper.Initialize(StateSync);
            // The HTTP request manager is told whether the connection type is local.
            RequestManager = new HttpRequestManager(Connection.GetConnectionType() == Connection.Type.Local);
            StatRequests = new StatRequestSender(Connection, RequestManager);

            // The ID manager takes both the state synchronizer and the connection, so it must be
            // created after them.
            IDManager = new ObjectIDManager(StateSync, Connection);
            IDManager.InitializeSessionLifetime(this);

            #region GameWorld
            Environments = environments;
            Plots = new PlotManager();
            Plots.Initialize(this, Environments);
            Levels = levels;
            PostSessionActions = postSessionActions;

            CharacterIconGenerator = characterImageGenerator;

            ModalDialog = modalDialog;
            #endregion

            if (GlobalSettings.UIScale != null)
            {
                GlobalSettings.UIScale.OnApplied += CompensateParentScaling;
            }
            // Applied once right away so the scale is correct before any UI scale change is
            // reported.
            CompensateParentScaling(0);
        }

        private void TimeManagerOnOnPauseChanged(bool isPaused)
        {
            // Mixer pausing and the pause sounds happen only in the main game state, but the pause
            // event is forwarded in every state.
            if (GameState.CurrentState == GameState.MainGame)
            {
                if (isPaused)
                {
                    MasterAudio.PauseMixer();
                    MasterAudio.PlaySoundAndForget("UI_Pause_On");
                }
                else
                {
                    MasterAudio.UnpauseMixer();
                    MasterAudio.PlaySoundAndForget("UI_Pause_Off");
                }
            }
            GamePauseStateChangedImpl(isPaused);
        }

        private void TimeManagerOnTimeScaleChanged(float timescale)
        {
            // Unlike pause, time-scale changes outside the main game state are dropped entirely.
            if (GameState.CurrentState == GameState.MainGame)
            {
                GameTimeScaleChangedImpl(timescale);
            }
        }

        public void StartGame(GameDataManifest manifest)
        {
            #region GameWorld
            // The game database is built from the manifest first, because several managers below
            // and the player setup coroutine read it.
            GameDB = GameDBCreator.CreateGameDB(AssetCollection, manifest);

            _movementStateManager = new MovementStateManager();
            // _stateLogID stays -1 when state logging is off; see InitializeSessionLog.
            _movementStateManager.Initialize(StateSync, IDManager, TimeManager, _stateLogID);

            TileTransformManager = new TileTransformStateManager();
            TileTransformManager.Initialize(StateSync, IDManager, _stateLogID);

            _walkOnPathStateManager = new WalkOnPathStateManager();
            _walkOnPathStateManager.Initialize(StateSync, IDManager, TimeManager, _stateLogID);
            #endregion

            #region GUI
            WindowManager = new WindowManager();
            WindowManager.Initialize(GUIElements, AssetCollection, AssetDB, MainCamera.MainCamera);
            WindowManager.InitializeSessionLifetime(this);

            BubblesLayer = Instantiate(GUIElements.Generic.Get<BubblesFromStates>(), Vector3.zero, Quaternion.identity, WindowManager.MainWindowGroup.transform);
            // Moving the bubbles layer to the first sibling makes Unity UI draw it beneath the
            // other windows in the main window group.
            BubblesLayer.transform.SetAsFirstSibling();

            BubblesLayer.Initialize(AssetDB, TimeManager, IDManager, StateSync, GameDB, EventReceiver, MainCamera.MainCamera);
            RisingTexts = new RisingTextManager(this);

            TextInputHandler = new TextInputHandler(InputHandler);
            // Text input starting and ending in windows switches the text input handler on and
            // off.
            WindowManager.TextInputEnd += TextInputHandler.EndTextInput;
            WindowManager.TextInputStart += TextInputHandler.StartTextInput;

            #endregion

            #region Gameplay

            //* must come before the characterlook manager
            InventoryStateManager = new InventoryStateManager();
            InventoryStateManager.Initialize(this, _stateLogID, _msgLogID);
            InventoryQueueManager = new InventoryQueueManager();
            InventoryQueueManager.Initialize(this);

            //* must come before the character manager
            InteractableTilesManager = new InteractableTilesStateManager();
            InteractableTilesManager.Initialize(StateSync, IDManager, _stateLogID);

            CharacterLookManager = new CharacterLookManager();
            CharacterLookManager.Initialize(this, _stateLogID);

            ObjLookManager = new ObjectLookManager();
            ObjLookManager.Initialize(this, StateSync, IDManager, GameDB, _stateLogID);

            PetManager = new PetManager();
            PetManager.Initialize(StateSync, IDManager, GameDB);

            OutlineManager = new OutlineManager();
            OutlineManager.Initialize(this, new MouseHoverProvider(MouseInput.Events));

            LogisticsWidgets = new LogisticsWidgetsManager();
            LogisticsWidgets.Initialize(MainCamera, WindowManager.MainWindowGroup, this, IDManager, OutlineManager);

            CloseOnLeaveManager = new CloseWindowOnLeaveInteractableManager();
            CloseOnLeaveManager.Initialize(this);

            _activityManager = new ActivityManager();
            _activityManager.Initialize(this, _stateLogID);

            CompanyManager = new CompanyStateManager();
            CompanyManager.Initialize(this, _stateLogID);

            BuildableManager = new BuildableStateManager();
            BuildableManager.Initialize(StateSync, IDManager, _stateLogID, _msgLogID);

            CommerceManager = new CommerceRepManager();
            CommerceManager.Initialize(StateSync, IDManager, TimeManager);

            MarketSegments = new MarketSegmentsManager();
            MarketSegments.Initialize(StateSync);

            GameTimeManager = new GameTimeManager(TimeManager, StateSync);

            #endregion

            #region <<<<  CREATE GlOBAL GUI ELEMENTS  >>>>
            BuilderHologram = Instantiate(GUIElements.Holograms.Get<BuilderHologram>());
            // These are two separate instances of the same builder hologram prefab, kept as
            // distinct properties.
            MoveConstructHologram = Instantiate(GUIElements.Holograms.Get<BuilderHologram>());
            ConveyorHologram = Instantiate(GUIElements.Holograms.Get<ConveyorHologram>());

            AreaBrush = Instantiate(GUIElements.Misc.Get<AreaBrush>(), transform);
            ContextMenuDisplay = Instantiate(GUIElements.Widgets.Get<ContextMenuDisplay>(), Vector3.zero, Quaternion.identity);
            ContextMenuDisplay.InitializeSessionLifetime(this);

            NewsRoom = Instantiate(GUIElements.Misc.Get<NewsRoomPanel>(), WindowManager.MainWindowGroup.transform);
            NewsRoom.Initialize(this);

            GoodCompanion = Instantiate(GUIElements.Misc.Get<GoodCompanionPanel>(), WindowManager.MainWindowGroup.transform);
            GoodCompanion.Initialize(this);

            HandbookGating = new HandbookGatingManager();
            HandbookGating.Initialize(this);

            MonthlyReport = Instantiate(GUIElements.Misc.Get<MonthlyReportPanel>(), WindowManager.MainWindowGroup.transform);
            MonthlyReport.Initialize(this);

            ResearchSummary = Instantiate(GUIElements.Misc.Get<ResearchSummary>(), WindowManager.MainWindowGroup.transform);
            ResearchSummary.Initialize(this);

            LogisticsRangeDisplay = new LogisticsRangeDisplay(this);

            #endregion

            #region SETTING UP SESSION STATE MANAGER
            GameState = new GameStateManager(this);
            // The player setup coroutine waits for this WaitForPlayer state, so PlayerData cannot
            // be filled before this switch.
            GameState.SwitchState(GameState.WaitForPlayer);
            #endregion

            // Create state sounds
            PlayerSounds = new PlayerStateSounds();
            // Player sounds are bound to the main game state object, which exists only once
            // GameState is created just above.
            PlayerSounds.Initialize(GameState.MainGame);

            // Create product icon generator
            ProductIconGenerator = DynamicImageGenerator.GetGenerator(AssetDB.DynamicImageSettings.ProductIconGenerator);
            PetIconGenerator = DynamicImageGenerator.GetGenerator(AssetDB.DynamicImageSettings.PetImageGenerator);

            InfoOverlays = new InfoOverlayManager();
            InfoOverlays.Initialize(this);

            NpcSounds = new NpcStateSounds();
            NpcSounds.Initialize(this);

            BrandingManager = new CompanyBrandingManager();
            BrandingManager.Initialize(this);

            ProcessManager = new ProcessManager();
            ProcessManager.Initialize(this, _stateLogID);

            ConveyorManager = new ConveyorManager();
            ConveyorManager.Initialize(this, StateSync, IDManager, AssetCollection);

            EventHandlerManager = new EventHandlerManager();
            EventHandlerManager.Initialize(this);
            
            // Spawned 100 units below the origin.
            GridDesigner = Instantiate(GUIElements.Misc.Get<GridDesigner>(), Vector3.down*100f, Quaternion.identity);
            GridDesigner.InitializeSessionLifetime(this);

            UIGating = new UIGatingManager();

            // Set the audio state, but before the game start event start this!
            PlaySessionPlaylist();

            // Raised last, after all managers exist, so subscribers can use any of them.
            GameStartedImpl();
        }

        /// <summary>
        /// Per-frame update in a fixed order. Every object used here is created in StartGame, and
        /// RequestManager in Initialize.
        /// </summary>
        public void DoUpdate()
        {
            _movementStateManager.DoUpdate();
            _walkOnPathStateManager.DoUpdate();
            CloseOnLeaveManager.DoUpdate();
            WindowManager.DoUpdate();
            GameState.DoUpdate();
            CommerceManager.DoUpdate();
            ConveyorManager.DoUpdate();
            RequestManager.DoUpdate();
        }
        public void DoLateUpdate()
        {
            // The window manager updates first; the bubbles layer relies on running after it, as
            // the comment below explains.
            WindowManager.DoLateUpdate();
            LogisticsWidgets.DoLateUpdate();

            // Sets the camera canvases invisible behind ui
            //?NOTE: needs to come after the window manager updates, as the windows override the position
            BubblesLayer.DoLateUpdate();
            RisingTexts.DoLateUpdate();
            ProcessManager.DoLateUpdate();

            ContextMenuDisplay.DoLateUpdate();
            InfoOverlays.DoLateUpdate();
        }

        /// <summary>
        /// Root transform of the hierarchy this manager sits in.
        /// </summary>
        public Transform RootTransform
        {
            get { return transform.root; }
        }

        // Major subsystems
        public InputHandler InputHandler { get; private set; }
        public MouseInput MouseInput { get; private set; } //? will depend on the ui scale setting, thus needs to be created parallel to the 2d window manager!

        public CloseWindowOnLeaveInteractableManager CloseOnLeaveManager { get; private set; }

        public DynamicImageGenerator ProductIconGenerator { get; private set; }
        public DynamicImageGenerator CharacterIconGenerator { get; private set; }
        public DynamicImageGenerator PetIconGenerator { get; private set; }

        public ObjectIDManager IDManager { get; private set; }
        public TileTransformStateManager TileTransformManager { get; private set; }
        public BubblesFromStates BubblesLayer { get; private set; }
        public RisingTextManager RisingTexts { get; private set; }

        public ObjectLookManager ObjLookManager { get; private set; }

        public PetManager PetManager { get; private set; }

        // Graphics
        public OutlineManager OutlineManager { get; private set; }
        public FollowCamera FollowCameraSetup { get; private set; }

        public GUIElementsCollection GUIElements { get; private set; }
        public GameAssetDB AssetDB { get; private set; }
        public GameDB GameDB { get; private set; }

        public CompanyStateManager CompanyManager { get; private set; }

        public BuildableStateManager BuildableManager { get; private set; }
        public CommerceRepManager CommerceManager { get; private set; }
        public CharacterLookManager CharacterLookManager { get; private set; }

        public InventoryStateManager InventoryStateManager { get; private set; }
        public InventoryQueueManager InventoryQueueManager { get; private set; }

        public InteractableTilesStateManager InteractableTilesManager { get; private set; }

        public GameTimeManager GameTimeManager { get; private set; }

        public TextInputHandler TextInputHandler { get; private set; }

        public PlayerStateSounds PlayerSounds { get; private set; }
        public NpcStateSounds NpcSounds { get; private set; }
        public SaveManager SaveManager { get; private set; }

        public EnvironmentVisuals Environments { get; private set; }
        public PlotManager Plots { get; private set; }

        public CompanyBrandingManager BrandingManager { get; private set; }

        public ProcessManager ProcessManager { get; private set; }
        public MarketSegmentsManager MarketSegments { get; private set; }

        public ConveyorManager ConveyorManager { get; private set; }

        public HttpRequestManager RequestManager { get; private set; }

        public PostSessionActionManager PostSessionActions { get; private set; }

        public UIGatingManager UIGating { get; private set; }

        // common gui elements
        public BuilderHologram BuilderHologram { get; private set; }
        public BuilderHologram MoveConstructHologram { get; private set; }
        public ConveyorHologram ConveyorHologram { get; private set; }
        public AreaBrush AreaBrush { get; private set; }
        public NewsRoomPanel NewsRoom { get; private set; }
        public GoodCompanionPanel GoodCompanion { get; private set; }
        public HandbookGatingManager HandbookGating { get; private set; }
        public ModalDialogPanel ModalDialog { get; private set; }
        public MonthlyReportPanel MonthlyReport { get; private set; }
        public ResearchSummary ResearchSummary { get; private set; }
        public ContextMenuDisplay ContextMenuDisplay { get; private set; }
        public LogisticsRangeDisplay LogisticsRangeDisplay { get; private set; }

        public Dictionary<string, LevelData> Levels { get; private set; }
        public GridDesigner GridDesigner { get; private set; }

        public interface ISessionLifetime
        {
            void InitializeSessionLifetime(SessionManager session);
            void OnSessionEnded();
        }

        /// <summary>
        /// Filled by RegisterAtSession and walked once in OnTerminated.
        /// </summary>
        private List<ISessionLifetime> _sessionLifetimedObjects = new List<ISessionLifetime>();

        /// <summary>
        /// The backing events start with an empty delegate, so they are never null and can be
        /// invoked without subscribers.
        /// </summary>
        private event Action GameStartedImpl = delegate { };
        private event Action GameLeftImpl = delegate { };
        private event Action<bool> GamePauseStateChangedImpl = delegate { };
        private event Action<float> GameTimeScaleChangedImpl = delegate { };

        private void PackageReceived(List<BytePackage> packages)
        {
            // Packages with null content are skipped before logging. Every other package is logged
            // and then dispatched by type, and unknown types are ignored.
            for (int i = 0; i < packages.Count; i++)
            {
                if (packages[i].Content == null)
                    continue;

                LogMessageRX(packages[i]);

                switch (packages[i].Type)
                {
                    case MessageType.InitGameMessage:
                        // Not interested in that
                        break;

                    case MessageType.TimeSyncMessage:
                        {
                            // The package's ReceivedAt is subtracted from the current connection
                            // time; for example, 1500 and 1420 give 80, which is passed along with
                            // the message body.
                            int rtt = Connection.GetConnectionTime() - packages[i].ReceivedAt;
                            TimeManager.HandleTimeSyncMessage(packages[i].Content, rtt);
                        }
                        break;

                    case MessageType.StateSyncMessage:
                        StateSync.ReceiveStateSyncPacket(packages[i].Content);
                        break;

                    case MessageType.PlayerCharacterSpawnedMessage:
                        {
                            // The first four bytes of the content are read as the player's object
                            // ID, in the machine's byte order as BitConverter uses.
                            var id = BitConverter.ToUInt32(packages[i].Content, 0);
                            SetupPlayer(id);
                        } break;

                    case MessageType.ObjectDeletedMessage:
                        {
                            var message = engineflats.ObjectDeleted.GetRootAsObjectDeleted(new FlatBuffers.ByteBuffer(packages[i].Content));
                            // The object is removed from both the state synchronizer and the ID
                            // manager so neither keeps data for it.
                            StateSync.DeleteObjectByID(message.ObjectID);
                            IDManager.DeleteObjectByID(message.ObjectID);
                            break;
                        }

                    case MessageType.RemoveStateMessage:
                    {
                        StateSync.ReceiveStateDeletedPacket(packages[i].Content);
                        break;
                    }

                    default:
                        // Ignore
                        break;
                }
            }
        }

        private void SetupPlayer(uint id)
        {
            // A coroutine is needed because the spawn message can arrive before StartGame has run,
            // or before the player's company state has been received.
            StartCoroutine(playerSetupCoroutine(id));
        }

        private IEnumerator playerSetupCoroutine(uint playerID)
        {
            // Waits frame by frame until StartGame has created GameState and put it in
            // WaitForPlayer. GameDB, read below, is created earlier in StartGame, so it exists
            // once this loop ends.
            while (GameState == null || GameState.CurrentState != GameState.WaitForPlayer )
                yield return null;

            FlatBuffers.ByteBuffer partOfCompanyBuffer;
            // Polls every frame until the synchronizer holds the player's PartOfCompanyState,
            // whose company ID goes into PlayerData.
            while (!StateSync.TryGetStateOfObject(playerID, StateType.PartOfCompanyState, out partOfCompanyBuffer))
                yield return null;

            var player = IDManager.GetOrCreateObject(playerID);
            var interactionRadius = GameDB.Manifest.TuningValues.InteractionRadius;
            var companyId = engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(partOfCompanyBuffer).CompanyID;
            _playerDataSetter.Set(new PlayerData(playerID, companyId, player, interactionRadius));
        }

        private MovementStateManager _movementStateManager;
        private WalkOnPathStateManager _walkOnPathStateManager;
        private ActivityManager _activityManager;
        private EventHandlerManager EventHandlerManager;

        /// <summary>
        /// A value of -1 means that kind of logging is off. When both settings are on, both IDs
        /// refer to the same log file.
        /// </summary>
        private int _msgLogID = -1;
        private int _stateLogID = -1;

        private void InitializeSessionLog()
        {
            // Each setting is compared with the exact string "true"; any other value, including a
            // missing one, disables that log.
            var msgLog = GameSettings.GetSetting(SettingFields.log_messages) == "true";
            var stateLog = GameSettings.GetSetting(SettingFields.log_states) == "true";

            if (msgLog || stateLog)
            {
                // A single file serves both logs and is named with a timestamp to the minute.
                var realLogID = FileLogger.StartLogging("SESSION_LOG_" + DateTime.Now.ToString("yyyy-MM-dd__HH-mm") + ".log"); //! may not contain slashes!

                if (msgLog) _msgLogID = realLogID;
                if (stateLog) _stateLogID = realLogID;
            }
        }

        private void LogMessageRX(BytePackage package)
        {
            // Only the message type is written, not the content.
            if (_msgLogID < 0)
                return;

            FileLogger.Log(LogMessageType.RX, "MESSAGE: " + package.Type.ToString(), _msgLogID);
        }

        /// <summary>
        /// Switches back to the menu music, resets the two post-processing profiles, unsubscribes
        /// from packages and UI scale changes, notifies lifetime objects, destroys the three
        /// holograms, and finally shuts down the request manager.
        /// </summary>
        public void OnTerminated()
        {
            PlayMenuPlaylist();

            Debug.Log("[SessionManager] cleaning up...");

            MainCamera.SetPostProcessingProfile(PostProcessSetting.Logistics, false);
            MainCamera.SetPostProcessingProfile(PostProcessSetting.Pause, false);

            Debug.Log("[SessionManager] post-processing reset");

            // Unhooking the package handler stops any further dispatch into this session after
            // termination.
            Connection.OnPackagesArrived -= PackageReceived;
            if (GlobalSettings.UIScale != null)
            {
                GlobalSettings.UIScale.OnApplied -= CompensateParentScaling;
            }

            Debug.Log("[SessionManager] event listeners disconnected");

            for (int i = 0; i < _sessionLifetimedObjects.Count; i++)
                _sessionLifetimedObjects[i].OnSessionEnded();

            Debug.Log("[SessionManager] lifetimed objects notified");

            // The null checks cover holograms that were never created, because StartGame did not
            // run, or that Unity has already destroyed.
            if (BuilderHologram != null && BuilderHologram.gameObject != null)
                Destroy(BuilderHologram.gameObject);

            if (MoveConstructHologram != null && MoveConstructHologram.gameObject != null)
                Destroy(MoveConstructHologram.gameObject);

            if (ConveyorHologram != null && ConveyorHologram.gameObject != null)
                Destroy(ConveyorHologram.gameObject);

            Debug.Log("[SessionManager] cleaned up holograms");

            RequestManager.Shutdown();
        }

        // fixes UI scale factor issue by making the canvas the proper size again after it changed due to a layout group creating a scaled parent object
        private void CompensateParentScaling(float scale = 0)
        {
            // Sets each axis to the reciprocal of the parent's scale, so the combined scale is 1;
            // for example, a parent scale of 0.5 gives a local scale of 2. The scale argument is
            // not used.
            transform.localScale = new Vector3(1 / transform.parent.localScale.x, 1 / transform.parent.localScale.y, 1 / transform.parent.localScale.z);
        }

        private void PlaySessionPlaylist()
        {
            // The playlist controller is looked up on the MasterAudio instance each time it is
            // needed.
            var playlist = MasterAudio.Instance.GetComponent<PlaylistController>();
            playlist.ChangePlaylist("Pre-Selection_01");
            playlist.PlayRandomSong();
        }

        private void PlayMenuPlaylist()
        {
            var playlist = MasterAudio.Instance.GetComponent<PlaylistController>();
            playlist.ChangePlaylist("Main Menu");
            // The menu playlist continues with its next song, while the session playlist starts
            // with a random one.
            playlist.PlayNextSong();
        }

        #endregion // Initialization and Winding Down
    }
}
