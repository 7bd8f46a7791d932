/*
 * Declares P/Invoke bindings into a native library named "DLLInterface" for backend start and
 * shutdown, local player connection, raw message exchange, platform setup, savegames, language,
 * highscores, profiles and a DLC check. The backend and message functions are bound under private
 * DLL-prefixed names and reached through thin public static wrappers at the end; the rest are
 * imported and exposed directly. The savegame section is grouped into create, query and destroy
 * steps around an enumeration whose query functions take an int index.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The class is unsafe because ReceiveFromBackend passes raw byte** and int* pointers.
/// </summary>
public unsafe class DLLInterface
{
    /// <summary>
    /// Every DllImport names this library; the runtime resolves the platform-specific file name
    /// when an import is first called.
    /// </summary>
    private const string backendDLLName = "DLLInterface";

    /// <summary>
    /// EntryPoint binds the native StartBackend export to this private name, which leaves
    /// StartBackend free for the public wrapper that takes a StartParams.
    /// </summary>
    [DllImport(backendDLLName, EntryPoint = "StartBackend")]
    private static extern void DLLStartBackend(string savegame, bool singleSave, string mod, bool remote, bool load);

    [DllImport(backendDLLName, EntryPoint = "CloseBackend")]
    private static extern void DLLCloseBackend();


    [DllImport(backendDLLName, EntryPoint = "LocalPlayerConnect")]
    private static extern void DLLLocalPlayerConnect();


    [DllImport(backendDLLName, EntryPoint = "LocalPlayerDisconnect")]
    private static extern void DLLLocalPlayerDisconnect();

    //----------------------------------------------------
    // communication

    [DllImport(backendDLLName, EntryPoint = "SendToBackend")]
    private static extern void DLLSendToBackend(IntPtr messages, int size);


    /// <summary>
    /// The native side writes a buffer pointer and a length through these two pointers, so the
    /// caller passes addresses of its own locals.
    /// </summary>
    [DllImport(backendDLLName, EntryPoint = "ReceiveFromBackend")]
    private static extern void DLLReceiveFromBackend(byte** buffer, int* size);

    /// <summary>
    /// The result is a raw native pointer rather than a managed string, so the caller converts it
    /// itself; with no CharSet given, the string argument is marshalled as ANSI.
    /// </summary>
    [DllImport(backendDLLName)]
    public static extern IntPtr HandleLocalHttpRequest(string url);

    //------------------------------------------------------
    // platform

    [DllImport(backendDLLName)]
    public static extern bool InitializePlatform();

    [DllImport(backendDLLName)]
    public static extern void UpdatePlatform();

    [DllImport(backendDLLName)]
    public static extern void ShutdownPlatform();

    //----------------------------------------------------
    // save game handling


    //----------------------------------------------------
    // create

    [DllImport(backendDLLName)]
    public static extern int StartSavegameEnumeration();


    //----------------------------------------------------
    // query

    [DllImport(backendDLLName)]
    public static extern IntPtr GetSavegameName(int index);


    [DllImport(backendDLLName)]
    public static extern float GetSavegamePlaytimeDays(int index);


    [DllImport(backendDLLName)]
    public static extern int GetSavegameSaveTimePoint(int index);


    //----------------------------------------------------
    // destroy
    [DllImport(backendDLLName)]
    public static extern void EndSavegameEnumeration();



    //----------------------------------------------------
    // delete
    [DllImport(backendDLLName)]
    public static extern bool DeleteSavegame(string filename);

    //----------------------------------------------------
    // load
    [DllImport(backendDLLName)]
    public static extern bool SavegameExists(string name);

    //----------------------------------------------------
    // language
    [DllImport(backendDLLName)]
    public static extern int GetPlatformLanguage();

    //----------------------------------------------------
    // highscores
    [DllImport(backendDLLName)]
    public static extern bool IsHighscoreBusy();

    [DllImport(backendDLLName)]
    public static extern void UseHighscoreTable(string highscoreTableName, int requestType);

    [DllImport(backendDLLName)]
    public static extern int GetTotalNumberOfEntries();

    /// <summary>
    /// With no MarshalAs attribute, the bool result is read as a 4-byte Win32 BOOL, as for every
    /// bool-returning import here.
    /// </summary>
    [DllImport(backendDLLName)]
    public static extern bool DownloadEntries(int fromPlace, int toPlace);

    [DllImport(backendDLLName)]
    public static extern int NumberOfDownloadedEntries();

    /// <summary>
    /// The per-entry highscore getters below each take the same int index and return one field per
    /// call.
    /// </summary>
    [DllImport(backendDLLName)]
    public static extern int GetHighscoreEntryRank(int index);

    [DllImport(backendDLLName)]
    public static extern int GetHighscoreEntryScore(int index);

    [DllImport(backendDLLName)]
    public static extern bool IsHighscoreEntryCurrentPlayer(int index);

    [DllImport(backendDLLName)]
    public static extern IntPtr GetHighscoreEntryName(int index);

    [DllImport(backendDLLName)]
    public static extern IntPtr GetHighscoreEntryImage(int index);

    //---------------------------------------------------------
    // profiles
    [DllImport(backendDLLName)]
    public static extern void ActivateProfile(int profileIndex);

    [DllImport(backendDLLName)]
    public static extern void RemoveProfile(int profileIndex);

    [DllImport(backendDLLName)]
    public static extern void SaveActiveProfile();

    [DllImport(backendDLLName)]
    public static extern int GetActiveProfile();

    [DllImport(backendDLLName)]
    public static extern bool HasProfile(int profileIndex);

    [DllImport(backendDLLName)]
    public static extern bool SetProfileValue(string key, string value);

    /// <summary>
    /// The key and default value go to native code as strings; the value comes back as an IntPtr
    /// that the caller must convert.
    /// </summary>
    [DllImport(backendDLLName)]
    public static extern IntPtr GetProfileValue(string key, string defaultValue);

    [DllImport(backendDLLName)]
    public static extern bool HasProfileValue(string key);

    //------------------------------------------------
    // special dlc

    [DllImport(backendDLLName)]
    public static extern bool HasPreorderDLC();


    //----------------------------------
    // cross platform

    public static void StartBackend(BackendThreadManager.StartParams parameters)
    {
        // P/Invoke maps arguments by position, so the fields must stay in the order of the native
        // signature: savegame, singleSave, mod, remote, load.
        DLLStartBackend(parameters.Savegame, parameters.SingleSave, parameters.Mod, parameters.Remote, parameters.Load);
    }

    public static void CloseBackend()
    {
        DLLCloseBackend();
    }

    public static void LocalPlayerConnect()
    {
        DLLLocalPlayerConnect();
    }

    public static void LocalPlayerDisconnect()
    {
        DLLLocalPlayerDisconnect();
    }

    /// <summary>
    /// The pointer is passed through unchanged, so the memory behind it must stay valid for the
    /// duration of the call.
    /// </summary>
    public static void SendToBackend(IntPtr messages, int size)
    {
        DLLSendToBackend(messages, size);
    }

    /// <summary>
    /// Both pointers are forwarded unchanged; callers need an unsafe context and must pass pointers
    /// to writable locals.
    /// </summary>
    public static void ReceiveFromBackend(byte** buffer, int* size)
    {
        DLLReceiveFromBackend(buffer, size);
    }

}
