// Stand-in for the game's native backend (DLLInterface): the game-server part, serving the local player in-process.
using System;
using System.IO;

namespace BackendStandIn
{
    /// <summary>
    /// The in-process game server behind StartBackend, LocalPlayerConnect/Disconnect, SendToBackend and
    /// ReceiveFromBackend; frames are [1 byte type][u32 LE length][content] both ways. The world comes from
    /// the mod's game data under ModsFolder, or from a savegame of Savegames.Folder.
    /// </summary>
    public class GameServer
    {
        World _world;
        ClientSession _session;

        public GameServer()
        {
            ModsFolder = FindModsFolder();
        }

        /// <summary>
        /// The game's Mods folder: game/Mods of the first folder above this assembly that has one.
        /// </summary>
        public string ModsFolder { get; set; }

        public World World
        {
            get { return _world; }
        }

        /// <summary>
        /// The world of the server started last in this process, which the local statistics requests are about.
        /// </summary>
        public static World Local { get; private set; }

        public virtual void StartBackend(string savegame, bool singleSave, string mod, bool remote, bool load)
        {
            Local = _world = load ? World.Load(ModsFolder, savegame) : World.Create(ModsFolder, mod, savegame);
        }

        public virtual void CloseBackend()
        {
            _session = null;
            Local = _world = null;
        }

        public virtual void LocalPlayerConnect()
        {
            var session = new ClientSession(_world);
            _world.Attach(session);
            _session = session;
        }

        public virtual void LocalPlayerDisconnect()
        {
            if (_session != null)
            {
                _world.Detach(_session);
                _session = null;
            }
        }

        /// <summary>
        /// One or more frames from the client, copied out of the client's buffer.
        /// </summary>
        public virtual void SendToBackend(byte[] messages)
        {
            ClientSession session = _session;
            if (session != null)
            {
                session.Receive(messages);
            }
        }

        /// <summary>
        /// The frames waiting for the client, concatenated; null when there are none.
        /// </summary>
        public virtual byte[] ReceiveFromBackend()
        {
            ClientSession session = _session;
            return session == null ? null : session.TakeOutgoing();
        }

        static string FindModsFolder()
        {
            for (var folder = new DirectoryInfo(AppContext.BaseDirectory); folder != null; folder = folder.Parent)
            {
                string mods = Path.Combine(folder.FullName, "game", "Mods");
                if (Directory.Exists(mods))
                {
                    return mods;
                }
            }
            return null;
        }
    }
}
