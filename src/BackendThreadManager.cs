using System;
using System.Diagnostics;
using System.Text;
using Debug = UnityEngine.Debug;
 
/// <summary>
/// BackendThreadManager starts and closes backend. Make sure that only one Instance of this class per game exists and that Start/StopBackend is only called once per game.
/// </summary>
public class BackendThreadManager {

    /// <summary>
    /// Options turned into the backend's command-line style argument string.
    /// </summary>
    public class StartParams { 
        public const string FREEPLAY_MOD = "base/freeplay";
        public bool   Load;
        public bool   SingleSave;
        public string Savegame;
        public string Mod;
        public bool   Remote;


        /// <summary>
        /// Each set option adds a space-separated token; for example Load plus Mod "base/freeplay"
        /// yields "load mod=base/freeplay ".
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();
            if (Load) {
                sb.Append("load ");
            }
            if (SingleSave) {
                sb.Append("singlesave ");
            }
            if (String.IsNullOrEmpty(Savegame) == false) {
                sb.AppendFormat("savegame={0} ",  Savegame);
            }
            if (String.IsNullOrEmpty(Mod) == false) {
                sb.AppendFormat("mod={0} ", Mod);
            }
            if (Remote) {
                sb.Append("remote");
            }
            return sb.ToString();
        }
    }
    
    /// <summary>
    /// Raised after the backend has closed and the running flag has been cleared.
    /// </summary>
    public static event Action backendExited;

    /// <summary>
    /// Static flag that guards against a double start or a double close; it has no lock, so start
    /// and close should come from one thread.
    /// </summary>
    private static bool _backendRunning = false;

    private static void StartBackendThreadInternal(StartParams parameters) {
        Debug.LogFormat("Starting backend with parameters: {0}", parameters.ToString());
        DLLInterface.StartBackend(parameters); //blocks til backend ready
        // The flag is set only after StartBackend returns, so a start that throws leaves it false.
        _backendRunning = true;
    }

    private static void CloseBackendThreadInternal() {
        DLLInterface.CloseBackend(); //blocks til backend exited GC thread
        _backendRunning = false;
        // Subscribers are notified only once the backend has really exited.
        backendExited?.Invoke();
    }

    /// <summary>
    /// Start Backend Thread and begin an interaction. Doesn't return until backend has been started.
    /// </summary>
    public static void StartBackend(StartParams parameters) {
        if (_backendRunning == false) {
            StartBackendThreadInternal(parameters);
        }
        else {
            Debug.LogError("Attempted to start backend thread when it's already running.");
        }
    }

    /// <summary>
    /// Closes Backend Thread. Doesn't return until backend is closed.
    /// </summary>
    public static void CloseBackend() {
        if (_backendRunning) {
            CloseBackendThreadInternal();
        }
        else {
            Debug.LogError("Attempted to close backend thread when it's not running");
        }
    }
}
