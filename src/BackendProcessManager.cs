/*
 * Runs one backend executable as a child process of a Unity app and reports its lifecycle to an
 * in-game console. The static entry points forward to one lazily created instance, which holds the
 * Process, its pid and whether output is mirrored. Starting fills in the process settings,
 * subscribes to exit and, if asked, output events, then begins async line reads after Start. Exit
 * and output callbacks are posted with Task.RunInMainThread before they touch the console or clear
 * the process field. Closing kills and disposes the process, and output mirroring can only be
 * switched back on if the streams were redirected at start.
 */
using System;
using System.Diagnostics;
using System.IO;
using Debug = UnityEngine.Debug;
using UnityEngine;
using U3D.Threading.Tasks;
using GalroLio.Console;

public class BackendProcessManager
{
    private Process _backend;
    private int _currentPID;
    private bool _outputToConsole;
    private bool _streamsRedirected;

    const string relativeBackendPath = "/../backend";

    /// <summary>
    /// Created on first use by GetInstance and then shared by every static entry point.
    /// </summary>
    static private BackendProcessManager _instance = null;

    /// <summary>
    /// Raised from the main-thread callback in OnExited, before the process field is cleared.
    /// </summary>
    static public event Action backendExited;

    public BackendProcessManager() {}

    static private BackendProcessManager GetInstance()
    {
        if(_instance == null)
        {
            _instance = new BackendProcessManager();
        }

        return _instance;
    }

    static public string BackendPath { get => Path.GetFullPath(Application.dataPath + "/../backend"); }

    private void StartBackend_Internal(string args, bool showWindow, bool outputToConsole)
    {
        // Called before any process event can fire, so the callbacks' RunInMainThread calls have a
        // dispatcher to post to.
        U3D.Threading.Dispatcher.Initialize();

        string backendPath = BackendPath;
        string executableName = "runner.exe";

        if(_backend == null)
        {
            _outputToConsole = outputToConsole;

            _backend = new Process();

            // With shell execute (showWindow true) the bare name is resolved against
            // WorkingDirectory; otherwise the full path is given.
            _backend.StartInfo.FileName = showWindow ? executableName : $"{backendPath}/{executableName}"; 
            _backend.StartInfo.WorkingDirectory = backendPath; 
            _backend.StartInfo.Arguments = args; 
            _backend.StartInfo.WindowStyle = showWindow ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
            _backend.StartInfo.CreateNoWindow = !showWindow;
            _backend.StartInfo.UseShellExecute = showWindow;
            // Redirection requires UseShellExecute false, so streams are captured only for a
            // hidden window with output requested; for example showWindow false with
            // outputToConsole true redirects both.
            _backend.StartInfo.RedirectStandardOutput = !showWindow && _outputToConsole;
            _backend.StartInfo.RedirectStandardError = !showWindow && _outputToConsole;
            // Kept because SetConsoleOutput can only resume reading streams that were redirected
            // when the process started.
            _streamsRedirected = _backend.StartInfo.RedirectStandardOutput;
            // Without this the Exited event is not raised, and OnExited would never report the
            // exit or clear the field.
            _backend.EnableRaisingEvents = true;

            _backend.Exited += OnExited;
            if(_outputToConsole)
            {
                _backend.OutputDataReceived += LogOutput;
                _backend.ErrorDataReceived += LogError;
            }
            ConsoleGUI.Output($"Starting server at path '{backendPath}/{executableName}'", ConsoleMsgType.Info);
            try
            {
                _backend.Start();
                // Async reads may only begin after Start, and only on redirected streams, so this
                // uses the same condition as the redirect flags.
                if(!showWindow && _outputToConsole)
                {
                    _backend.BeginOutputReadLine();
                    _backend.BeginErrorReadLine();
                }
                _currentPID = _backend.Id;
                ConsoleGUI.Output($"Server process is running (pid {_currentPID}).", ConsoleMsgType.Success);
                ConsoleGUI.Output($"Server arguments: {(args.Length > 0 ? args: "[none]")}", ConsoleMsgType.Success);
            }
            catch(Exception ex)
            {
                ConsoleGUI.Output("An exception occured during start up of server process:\n" + ex.Message, ConsoleMsgType.Error);
                Debug.LogError("Failed to run server.");
                Debug.LogException(ex);
                // Cleared so that a later StartBackend call makes a fresh attempt instead of
                // reporting a running process.
                _backend = null;
            }
        }
        else
        {
            ConsoleGUI.Output($"Server process is already running (pid {_backend.Id})!", ConsoleMsgType.Warning);
        }
    }
    public void CloseBackend_Internal()
    {
        if(_backend == null)
            ConsoleGUI.Output($"Server is currently not running.", ConsoleMsgType.Warning);
        else if(!_backend.HasExited)
        {
            ConsoleGUI.Output("Killing server process.", ConsoleMsgType.Info);
            try
            {
                // If Kill or Dispose throws, the field keeps the process so a later close can
                // retry; when Exited later fires for a killed process, sender no longer matches
                // the field.
                _backend.Kill();
                _backend.Dispose();
                _backend = null;
            }
            catch(Exception ex)
            {
                ConsoleGUI.Output($"Failed to kill server process: " + ex.Message, ConsoleMsgType.Error);
                Debug.LogException(ex);
            }
        }
        else
            ConsoleGUI.Output($"Trying to kill server process, but process has already exited.", ConsoleMsgType.Warning);
    }

    public void SetConsoleOutput_Internal(bool active)
    {
        // With no process or no change, the streams are left alone, but the flag is still stored
        // below.
        if(_backend != null && active != _outputToConsole)
        {
            if(!active)
            {
                _backend.CancelErrorRead();
                _backend.CancelOutputRead();
                _backend.OutputDataReceived -= LogOutput;
                _backend.ErrorDataReceived -= LogError;
                _backend.StartInfo.RedirectStandardOutput = false;
                _backend.StartInfo.RedirectStandardError = false;
                ConsoleGUI.ConsoleLog("-- Server output to console stopped.");
            }
            else
            {
                // BeginOutputReadLine throws on streams that were not redirected, so this returns
                // early and leaves the flag unchanged.
                if(!_streamsRedirected)
                {
                    ConsoleGUI.Output("Server output was not redirected at start; restart the server to mirror it.", ConsoleMsgType.Warning);
                    return;
                }
                _backend.StartInfo.RedirectStandardOutput = true;
                _backend.StartInfo.RedirectStandardError = true;
                _backend.OutputDataReceived += LogOutput;
                _backend.ErrorDataReceived += LogError;
                _backend.BeginErrorReadLine();
                _backend.BeginOutputReadLine();
                ConsoleGUI.ConsoleLog("-- Starting server output to console.");
            }
        }
        _outputToConsole = active;
    }

    void OnExited(object sender, EventArgs args)
    {
        Task.RunInMainThread(() =>
        {
            // Only the current process matches sender; an exit from a process already dropped by a
            // failed start or a kill takes the else branch.
            if(_backend != null && _backend == sender)
                ConsoleGUI.Output($"Server process exited with exit code: {_backend.ExitCode}", ConsoleMsgType.Warning);
            else
                ConsoleGUI.Output($"Failed to start backend", ConsoleMsgType.Warning);
            backendExited?.Invoke();
            // Cleared only if the field still refers to the exiting process, so a newer process
            // started in the meantime is kept.
            if(_backend == sender)
                _backend = null;
        });
    }

    static public void StartBackend(string args = "", bool showWindow = false, bool outputToConsole = false)
        => GetInstance().StartBackend_Internal(args, showWindow, outputToConsole);
    static public void CloseBackend()
        => GetInstance().CloseBackend_Internal();

    static public void SetConsoleOutput(bool active)
        => GetInstance().SetConsoleOutput_Internal(active);

    /// <summary>
    /// Each call carries one line; Data is null once the stream ends and is passed on as is.
    /// </summary>
    private void LogOutput(object sender, DataReceivedEventArgs args)
    {
        Task.RunInMainThread(() =>
        {
            ConsoleGUI.StdLog(args.Data);
        });
    }
    private void LogError(object sender, DataReceivedEventArgs args)
    {
        Task.RunInMainThread(() =>
        {
            ConsoleGUI.ErrLog(args.Data);
        });
    }
}
