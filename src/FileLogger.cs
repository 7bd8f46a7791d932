/*
 * Writes plain-text log files through a single static instance: the constructor registers itself
 * as that instance, StartLogging opens or reuses a file and returns an integer id, and Log appends
 * one formatted line to the file with that id. Ids are positions in the _logs list, and entries
 * are never removed, so an id stays valid for the instance's lifetime. Each line is the padded
 * type name, a space, the time string from the TimeStringCache, "s " and the message.
 * SetTimeManager has to be called before the first Log, because the time cache reads its
 * TimeManager on every line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FileLogger
{
  private static FileLogger _instance;
  private readonly List<FileLogger.LogFile> _logs;
  private const string _logFolder = "../log/";
  private readonly string _logFolderPath;
  /// <summary>
  /// Makes the missing-instance error appear only once until a new FileLogger is constructed, since
  /// the constructor resets it.
  /// </summary>
  private static bool _noInstanceNotification;
  private FileLogger.TimeStringCache _timeString;
  private string[] _cachedTypeStrings;

  public FileLogger() {
    _instance = this;
    _noInstanceNotification = false;
    // Combined with the data path, the relative folder points at a log directory one level above
    // it. StartLogging resolves the ".." with GetFullPath.
    this._logFolderPath = Path.Combine(Application.dataPath, _logFolder);
    this._logs = new List<FileLogger.LogFile>();
    ComputeTypeNames();
  }

  public static void Log(LogMessageType type, string logMsg, int loggerId)
  {
    if (FileLogger._instance != null)
      FileLogger._instance.Log_internal(type, logMsg, loggerId);
    else {
      if (FileLogger._noInstanceNotification) return;
      FileLogger._noInstanceNotification = true;
      Debug.LogError("[FileLogger] Log: Logger has not been initialized!");
    }
  }

    public static int StartLogging(string fileName) {
        if (_instance != null) {
            return _instance.StartLogging_internal(fileName);
        }

        Debug.LogError("[FileLogger] StartLogging: Logger has not been initialized!");
        // -1 is outside every valid id, so passing it to Log reports an error instead of writing.
        return -1;
    }

    public static void SetTimeManager(TimeManager timeManager) {
        if (timeManager != null && _instance != null) {
            _instance._timeString.TimeManager = timeManager;
        }
    }

    private void ComputeTypeNames() {
        _cachedTypeStrings = Enum.GetNames(typeof(LogMessageType));
        for (var i = 0; i < _cachedTypeStrings.Length; i++) {
            var typeString = _cachedTypeStrings[i];
            // Left-pads names to five characters, so "Info" becomes " Info". Names of five or more
            // characters stay as they are.
            var lengthToAdd = 5 - typeString.Length;
            if (lengthToAdd <= 0) continue;
            _cachedTypeStrings[i] = new string(' ', lengthToAdd) + typeString;
        }
    }

    private int FindLogger(string fileName) {
        for (var index = 0; index < this._logs.Count; ++index) {
            if (this._logs[index].FileName == fileName)
                return index;
        }

        return -1;
    }

    private int NewLogger(string logPath) {
        if (!Directory.Exists(this._logFolderPath))
            Directory.CreateDirectory(this._logFolderPath);
        // FileMode.Create truncates any existing file of that name.
        var logFile = new FileLogger.LogFile(logPath);
        // The count is read before Add, so it is the new entry's position, and that position
        // becomes the logger id.
        var count = this._logs.Count;
        this._logs.Add(logFile);
        logFile.Writer.Write("LOG STARTED - ");
        logFile.Writer.WriteLine(DateTime.Now.ToString("dd.MM.yyyy, HH:mm"));
        Debug.Log("[FileLogger] Starting logger with ID " + count + " @ " + logPath);
        return count;
    }

    private int StartLogging_internal(string fileName) {
        // The full path is the lookup key, so the same file reached through different relative
        // names maps to one id.
        var key = Path.GetFullPath(Path.Combine(this._logFolderPath, fileName));
        var index = FindLogger(key);
        return index >= 0 ? index : NewLogger(key);
    }

    private void Log_internal(LogMessageType type, string logmsg, int loggerID) {
        if (loggerID >= 0 && loggerID < this._logs.Count) {
            var log = this._logs[loggerID];
            // The enum value is used as an index into the padded names built by ComputeTypeNames.
            log.Writer.Write(_cachedTypeStrings[(int) type]);
            log.Writer.Write(' ');
            log.Writer.Write(_timeString.GetString());
            log.Writer.Write("s ");
            log.Writer.WriteLine(logmsg);
        } else {
            Debug.LogError("[FileLogger] Log: No logger for id " + loggerID + " initialized!");
        }
    }

    public void GetLoggerLists(out string[] ids, out string[] logPaths) {
        ids = new string[this._logs.Count];
        logPaths = new string[this._logs.Count];
        for (var index = 0; index < this._logs.Count; ++index) {
            ids[index] = index.ToString();
            logPaths[index] = this._logs[index].FileName;
        }
    }

    private class LogFile : IDisposable
    {
      private readonly FileStream _stream;

      public LogFile(string fileName) {
        this.FileName = fileName;
        // FileShare.Read lets other programs read the file while it is open. AutoFlush pushes each
        // write to the file at once.
        this._stream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
        this.Writer = new StreamWriter(this._stream);
        this.Writer.AutoFlush = true;
      }

      public StreamWriter Writer { get; private set; }

      public string FileName { get; private set; }

      void IDisposable.Dispose() {
        this.Writer.Flush();
        this.Writer.Close();
        this.Writer.Dispose();
      }
    }

    private struct TimeStringCache
    {
      private string _cachedString;
      private float _time;
      public TimeManager TimeManager;

      public string GetString() {
        var time = TimeManager.AbsoluteTime;
        // Rebuilds the string only when nothing is cached yet, or when time has moved on by at
        // least a millisecond since the previous call. For example, 12.3456 gives "12.346", which
        // is padded with eight spaces to 14 characters.
        if (_cachedString == null || time - this._time >= 0.001f) {
          _cachedString = time.ToString("0.000");
          if (_cachedString.Length < 14)
            _cachedString = new string(' ', 14 - this._cachedString.Length) + this._cachedString;
        }

        this._time = time;
        return this._cachedString;
      }
    }
  }
