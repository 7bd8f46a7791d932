// Stand-in for the game's native backend (DLLInterface): the managed side, registered with libDLLInterface.so.
using System.IO;

namespace BackendStandIn
{
    /// <summary>
    /// The host (the player) and the tests call Register before the game's first DLLInterface call; until then
    /// every entry point of libDLLInterface.so answers 0/empty.
    /// </summary>
    public static class Backend
    {
        /// <summary>
        /// The stand-in's own folder: profiles.json, highscores.txt and the savegames folder.
        /// </summary>
        public static string Folder { get; private set; }

        /// <summary>
        /// Takes StartBackend, CloseBackend, LocalPlayerConnect/Disconnect, SendToBackend and ReceiveFromBackend.
        /// </summary>
        public static GameServer Server { get; set; }

        /// <summary>
        /// What HasPreorderDLC answers: false, the DLC is not bought. Nothing but a test's own code sets it.
        /// </summary>
        public static bool PreorderDLC { get; set; }

        public static void Register(string folder)
        {
            Folder = Path.GetFullPath(folder);
            Directory.CreateDirectory(Folder);
            PreorderDLC = false;
            Server = new GameServer();
            Profiles.Load(Path.Combine(Folder, "profiles.json"));
            Savegames.Open(Path.Combine(Folder, "savegames"));
            Highscores.Open(Path.Combine(Folder, "highscores.txt"));
            NativeHandlers.Register();
        }
    }
}
