/*
 * Boots the game and owns the long-lived systems. Awake records build info and runs Initialize,
 * which loads settings and manifests and builds the input, mouse, tooltip, dialog, Lua and console
 * services. It then loads the menu environment, whose callback opens profile selection, which in
 * turn creates the main menu. InitializeSession starts a backend (unless joining), spawns a
 * session and hands it to a SessionStateManager; its Terminated event leads to SessionTerminated,
 * which tears the session down and returns to the menu or runs a queued post-session action. Each
 * frame input is polled before the session updates.
 */
using DG.Tweening;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.LuaScripting;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

//global object which references the main singleton instances
[ScriptOrder(-5)]
public class GameRoot : MonoBehaviour
{
    [Header("Global Data")]
    public BuildDateContainer BuildDate;
    /// <summary>
    /// Static copy of BuildDate, set in Awake so GetBuildDate and GetVersion work without an
    /// instance; both return "undefined" until then.
    /// </summary>
    public static BuildDateContainer sBuildDate;
    public KeyBindingAsset KeyBindings;

    InputHandler _input;
    public GameAssetDB AssetDB;
    public AssetCollection AssetCollection;
    public GUIElementsCollection GUIElements;
    public FollowCamera MainCamera;

    private LoginWindow _loginWindow;
    private ProfileEditor _profileEditor;
    [SerializeField] private GameObject _loadingPanel;

    private ProfileSelection _profileSelection;
    [SerializeField] private Camera _mainCamera;

    public DynamicImageGenerator CharacterImageGenerator { get; private set; }

    public EnvironmentVisuals EnvironmentVisuals;
    public ModalDialogPanel ModalDialog { get; private set; }

    /// <summary>
    /// Null whenever no session runs, because SessionState is only set by InitializeSession and
    /// cleared by SessionTerminated.
    /// </summary>
    public SessionManager CurrentSession
    {
        get { return this.SessionState == null ? null : this.SessionState.Session; }
    }

    public SessionStateManager SessionState { get; private set; }
    public PostSessionActionManager PostSessionActions { get; private set; }

    /// <summary>
    /// Stays null until profile selection finishes and SetupMainMenu creates it; InitializeSession
    /// and SessionTerminated require it to exist.
    /// </summary>
    public MainMenu MainMenu { get; private set; }

    /// <summary>
    /// Only created when log_messages or log_states is "true"; otherwise it stays null.
    /// </summary>
    public FileLogger Logger { get; private set; }

    [Header("Prefabs")]
    public GalroLio.SessionManager SessionManagerPrefab;
    public GalroLio.Console.ConsoleGUI ConsolePrefab;

    private GalroLio.Console.ConsoleGUI _console;
    private GalroLio.LuaScripting.LuaScriptEnvironment _luaEnv;
    private ScriptingHelpers _scriptingHelpers;

    private const string _versionString = "0.5.4";

    private GUIToolTipManager _tooltipManager;
    private MouseInput _mouseInput;

    /// <summary>
    /// Loaded once in Initialize and passed to every session, the main menu and PostSessionActions.
    /// </summary>
    private Dictionary<string, LevelData> _levelData;

    void Awake()
    {
        this.BuildDate.VersionString = _versionString;
        sBuildDate = this.BuildDate;

        Debug.Log("build date: " + GetBuildDate());
        Debug.Log("graphics device version: " + SystemInfo.graphicsDeviceType.ToString() + " | " + SystemInfo.graphicsDeviceVersion);
        Debug.Log("shader level: " + SystemInfo.graphicsShaderLevel.ToString());

        Initialize();
    }

    void Update()
    {
        // Keyboard and mouse input are polled before the session updates, so the session sees this
        // frame's presses, and receiver pushes or pops queued during dispatch are already applied.
        _input.DoUpdate();
        _mouseInput.DoUpdate();

        if (this.SessionState != null)
            this.SessionState.DoUpdate();

        DLLInterface.UpdatePlatform();

        // Refreshed every frame from the top of the input receiver stack; reads "null" when the
        // stack is empty.
        CurrentInputReceiverName = _input.GetCurrentReceiverName();

        // Unscaled time keeps shaders using _uiTime animating even when Time.timeScale is lowered
        // or zero.
        Shader.SetGlobalFloat("_uiTime", Time.unscaledTime);
    }

    void LateUpdate()
    {
        if (this.SessionState != null)
            this.SessionState.DoLateUpdate();

        _tooltipManager.DoLateUpdate();
    }

    void OnDestroy()
    {
        if (_console != null)
            _console.CleanUp();

        if (this.SessionState != null)
            this.SessionState.Terminate();

        BackendThreadManager.CloseBackend();

        DLLInterface.ShutdownPlatform();
    }

    private void Initialize()
    {
        // Falls back to English only when no language has been loaded yet, so an already loaded
        // language is kept.
        if (Utilities.Localization.Localizer.Instance.Count == 0)
        {
            Utilities.Localization.Localizer.Instance.CurrentLanguage = "en";
            Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + @"/galrolioBase_en.json");
        }

        GlobalSettings.LoadSettings();
        // Settings must be loaded before VSync is read; true means one vertical sync per frame,
        // false none.
        QualitySettings.vSyncCount = GlobalSettings.VSync.Value ? 1 : 0;

        // Manifests fill AssetDB, and SetupSystems creates _input and _mouseInput, which the
        // console, camera and later sessions need, so both run before the rest.
        LoadLocalManifestFiles();
        SetupSystems();

        _luaEnv = new GalroLio.LuaScripting.LuaScriptEnvironment();
        _luaEnv.Initialize();
        // Lua scripts reach this object as the global root and the asset collection as assets.
        _luaEnv["root"] = this;
        _luaEnv["assets"] = this.AssetCollection;
        _scriptingHelpers = new ScriptingHelpers(_luaEnv);

        // create console box
        if(GameSettings.GetSetting(SettingFields.console) == "true")
        {
            // Created only when the console setting is exactly "true"; otherwise _console stays
            // null and OnDestroy skips its cleanup.
            _console = Instantiate(this.ConsolePrefab, Vector3.zero, Quaternion.identity) as GalroLio.Console.ConsoleGUI;
            _console.Initialize(_input, _luaEnv);
        }

        var logMessages = GameSettings.GetSetting(SettingFields.log_messages) == "true";
        var logStates = GameSettings.GetSetting(SettingFields.log_states) == "true";

        if(logMessages || logStates)
        {
            this.Logger = new FileLogger();
        }

        _levelData = GalroLio.GUI.LevelDataLoader.LoadAllLevelData();

        // Instantiated once and hidden; InitializeSession shows it per session when useLoginWindow
        // is true.
        _loginWindow = Instantiate(GUIElements.Misc.Get<GalroLio.GUI.LoginWindow>(0), transform);
        _loginWindow.gameObject.SetActive(false);

        EnvironmentVisuals.Initialize();

        // When the menu environment has loaded, profile selection is built, then any preloader
        // backdrop fades to zero alpha over one second and is destroyed once the fade completes.
        EnvironmentVisuals.LoadMenuEnvironment(
            envName =>
            {
                SetupProfileSelection();

                var preloaderBackground = FindObjectOfType<PreloaderBackground>();
                if (preloaderBackground != null)
                {
                    preloaderBackground.CanvasGroup.DOFade(0, 1f).OnComplete(
                        () =>
                        {
                            Destroy(preloaderBackground.gameObject);
                        });
                }
            });

        if(ColorUtility.TryParseHtmlString(GameSettings.GetSetting(SettingFields.grid), out Color gridColorValue) == true)
        {
            MainCamera.SetGridWithColor(gridColorValue);
        }

        // The game camera is inactive on the menu; SessionTerminated turns it off again when
        // returning.
        MainCamera.gameObject.SetActive(false);

        // Created last and passed to every session; SessionTerminated uses it to choose between a
        // queued action and the main menu.
        PostSessionActions = new PostSessionActionManager(this, _levelData);
    }

    public static string GetBuildDate()
    {
        if(sBuildDate == null)
        {
            return "undefined";
        }
        else
        {
            return sBuildDate.BuildDateString;
        }
    }

    public static string GetVersion()
    {
        if(sBuildDate == null)
        {
            return "undefined";
        }
        else
        {
            return sBuildDate.VersionString;
        }
    }

    private void LoadLocalManifestFiles()
    {
        // Paths resolve against the folder above Application.dataPath; File.ReadAllText throws if
        // a file is missing, which aborts the rest of Initialize.
        string localManifest = File.ReadAllText(Path.Combine(Application.dataPath, @"../manifest/CharacterData.json"));
        var characterData = CharacterDataManifest.Deserialize(localManifest);
        this.AssetDB.SetManifest(characterData);

        localManifest = File.ReadAllText(Path.Combine(Application.dataPath, @"../manifest/PetData.json"));
        var petData = PetDataManifest.Deserialize(localManifest);
        this.AssetDB.SetManifest(petData);

        localManifest = File.ReadAllText(Path.Combine(Application.dataPath, @"../Mods/base/successtokens/successtokens.json"));
        var successTokens = SuccessTokenDataManifest.Deserialize(localManifest);
        this.AssetDB.SetManifest(successTokens);
    }

    private void SetupSystems()
    {
        _input = new InputHandler(KeyBindings);
        _mouseInput = new MouseInput(EventSystem.current, _mainCamera);

        MainCamera.InitializeZoom(_mouseInput);


        var guiTooltipDisplay = Instantiate(this.GUIElements.Misc.Get<GUIToolTipDisplay>(0), Vector3.zero, Quaternion.identity);
        // The tooltip manager gets hover data from the mouse events and rescales whenever the
        // TooltipScale setting changes.
        var hoverProvider = new MouseHoverProvider(_mouseInput.Events);
        _tooltipManager = new GUIToolTipManager(guiTooltipDisplay, hoverProvider, _mouseInput, _mainCamera);
        GlobalSettings.TooltipScale.OnChanged += _tooltipManager.OnScaleSettingChanged;

        this.ModalDialog = Instantiate(this.GUIElements.Misc.Get<ModalDialogPanel>(0), transform);
        this.ModalDialog.Initialize();

        if(MainMenu != null)
        {
            MainMenu.InitializeInputBlockers(_input);
        }

        CursorStack.Initialize(AssetCollection, _mouseInput);

        // Chosen from AssetDB's dynamic image settings and later handed to the profile editor,
        // main menu and sessions.
        this.CharacterImageGenerator = DynamicImageGenerator.GetGenerator(AssetDB.DynamicImageSettings.CharacterImageGenerator);
    }

    /// <summary>
    /// Undoes InitializeSession: pops the menu handler pushed last, destroys the session object,
    /// unsubscribes and clears SessionState so Update and LateUpdate stop driving it, then reloads
    /// the menu environment.
    /// </summary>
    void SessionTerminated()
    {
        _input.PopReceiver(MainMenu.ShowMenuHandler);

        Destroy(this.SessionState.Session.gameObject);
        this.SessionState.Terminated -= SessionTerminated;
        this.SessionState = null;

        EnvironmentVisuals.LoadMenuEnvironment(MainMenu.OnMainMenuEnvironmentLoaded);
        this.MainCamera.gameObject.SetActive(false);
        _loadingPanel.SetActive(false);

        // A queued post-session action runs instead of reactivating the main menu and is discarded
        // afterwards.
        if(PostSessionActions.IsActionSet)
        {
            PostSessionActions.ExecuteAndDiscardPostSessionAction();
        }
        else
        {
            this.MainMenu.Activate();
            this.MainMenu.OnSessionTerminated();
        }

        Time.timeScale = 1f;
    }

    /// <summary>
    /// Validates parameters, starts a local backend or prepares a remote join, builds the session
    /// and its state manager, and pushes the menu handler. Example: mode Join with a Savegame logs
    /// an error, drops the savegame and still joins.
    /// </summary>
    public void InitializeSession(MainMenu.StartMode mode, BackendThreadManager.StartParams parameters, bool useLoginWindow = true)
    {
        // Rejected combinations return before any backend or session is touched.
        if(parameters.Mod != null && parameters.Load == true)
        {
            Debug.LogError("A mod cannot be started while loading a game.");
            return;
        }

        if(parameters.Load == true && parameters.Savegame == null)
        {
            Debug.LogError("There must be a savegame to load if the backend is going to load a savegame.");
            return;
        }

        if(mode == MainMenu.StartMode.Join && parameters.Savegame != null)
        {
            Debug.LogError("Trying to join a remote game and load a save game at the same time! That's not possible; joining game instead.");
            parameters.Savegame = null;
        }

        // A running backend is closed before a new one starts; joining starts no local backend and
        // uses a RemoteConnection.
        if(mode != MainMenu.StartMode.Join)
        {
            BackendThreadManager.CloseBackend();
            BackendThreadManager.StartBackend(parameters);
        }

        Connection connection;
        if(mode == MainMenu.StartMode.Join)
        {
            connection = new RemoteConnection();
        }
        else
        {
            connection = new LocalConnection();
        }

        Debug.Log("Starting new session");

        var session = Instantiate(SessionManagerPrefab, Vector3.zero, Quaternion.identity, transform);
        session.Initialize(MainCamera, _input, _mouseInput, AssetDB, AssetCollection, GUIElements, MainCamera, _tooltipManager, connection, EnvironmentVisuals, _levelData, PostSessionActions, CharacterImageGenerator, ModalDialog, parameters.Savegame);

        MainMenu.SetToTop();

        // With the login window the state manager goes through login; without it, a loading panel
        // is shown until the session raises GameStarted.
        SessionState = useLoginWindow ? new SessionStateManager(_loginWindow, session, connection) : new SessionStateManager(session, connection);

        _loginWindow.gameObject.SetActive(useLoginWindow);

        if (!useLoginWindow)
        {
            _loadingPanel.SetActive(true);
            session.GameStarted += () =>
            {
                _loadingPanel.SetActive(false);
            };
        }

        SessionState.Terminated += SessionTerminated;
        SessionState.GameStarted += MainMenu.OnSessionStarted;

        // Join maps to NewConnection and every other mode to NewLocalConnection; the mode is set
        // before switching into SetupState.
        var setupMode = SessionSetup.Mode.NewConnection;
        if (mode != MainMenu.StartMode.Join)
        {
            setupMode = SessionSetup.Mode.NewLocalConnection;
        }

        SessionState.SetupState.SetMode(setupMode);
        SessionState.SwitchState(SessionState.SetupState);

        MainMenu.Deactivate();
        // SessionTerminated pops this handler, and that pop only succeeds if it is still the top
        // receiver.
        _input.PushReceiver(MainMenu.ShowMenuHandler);
    }

    private void SetupProfileSelection()
    {
        this._profileEditor = Instantiate(GUIElements.Misc.Get<ProfileEditor>(0), transform);
        this._profileEditor.Initialize(AssetDB, AssetCollection, GUIElements, CharacterImageGenerator);

        this._profileSelection = Instantiate(GUIElements.Misc.Get<ProfileSelection>(0), transform);
        this._profileSelection.OnProfileSelectionDone += this.SetupMainMenu;
        this._profileSelection.Initialize(_profileEditor, AssetDB, CharacterImageGenerator);
    }

    /// <summary>
    /// Runs when profile selection is done: destroys the selection UI, builds the main menu with
    /// its controller, and subscribes MainMenu.ExitSession to the backend's exit event.
    /// </summary>
    private void SetupMainMenu()
    {
        Destroy(this._profileSelection.gameObject);
        this._profileSelection = null;

        MainMenu = Instantiate(GUIElements.Misc.Get<MainMenu>(0), Vector3.zero, Quaternion.identity, transform);
        var controller = new GalroLio.GUI.MainMenuController();
        controller.Initialize(this, this.MainMenu);

        MainMenu.Initialize(_input, controller, AssetDB, AssetCollection, CharacterImageGenerator, ModalDialog, _profileEditor, _levelData);
        BackendThreadManager.backendExited += MainMenu.ExitSession;
    }

    public string CurrentInputReceiverName
    {
        get; private set;
    }

    /// <summary>
    /// Terminates a running session and closes the backend on quit; OnDestroy does the same when
    /// this object is destroyed.
    /// </summary>
    void OnApplicationQuit()
    {
        if(this.SessionState != null)
        {
            this.SessionState.Terminate();
        }

        BackendThreadManager.CloseBackend();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Forwarded so InputHandler can release held states when the window loses focus.
        _input.ApplicationChangedFocus(hasFocus);
    }
}
