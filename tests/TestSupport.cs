using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using PlayerStandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The private fields of the game's objects that a scene or prefab asset fills, which tests read. Only fields
    /// declared on the object's own type are found.
    /// </summary>
    internal static class Fields
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }
    }

    internal static class CommandLine
    {
        /// <summary>
        /// The process's command line as the game reads it: the runtime keeps the program's arguments in a field
        /// of Environment, from which GetCommandLineArgs answers; a test puts a command line of its own there.
        /// </summary>
        public static void Set(params string[] args)
        {
            typeof(Environment).GetField("s_commandLineArgs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, args);
        }
    }

    internal static class Runner
    {
        /// <summary>
        /// A loopback port nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The runner as the console's server_start starts it: game/backend/runner.exe, run from game/backend,
        /// here with the given savegames folder; waits until it takes connections.
        /// </summary>
        public static Process Start(string arguments, int port, string folder)
        {
            string backend = Path.GetFullPath(Path.Combine(Backend.Server.ModsFolder, "..", "backend"));
            var start = new ProcessStartInfo(Path.Combine(backend, "runner.exe"), arguments + " folder=\"" + folder + "\"")
            {
                WorkingDirectory = backend,
                UseShellExecute = false
            };
            Process runner = Process.Start(start);
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Dispose();
                    return runner;
                }
                catch (SocketException) when (watch.ElapsedMilliseconds < 10000)
                {
                    Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Whether something on the loopback port takes connections.
        /// </summary>
        public static bool Listens(int port)
        {
            try
            {
                new TcpClient("127.0.0.1", port).Dispose();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    internal static class PlayerStart
    {
        /// <summary>
        /// The start to the main menu with these arguments on the command line (e.g. "console=true").
        /// </summary>
        public static GameRoot ToMainMenuWith(params string[] arguments)
        {
            string[] original = Environment.GetCommandLineArgs();
            CommandLine.Set(new[] { original[0] }.Concat(arguments).ToArray());
            try
            {
                return ToMainMenu();
            }
            finally
            {
                CommandLine.Set(original);
            }
        }

        /// <summary>
        /// The start as the player runs it, from scene 0 through the scene table, until the main menu appears: on the
        /// way a profile is made in slot 0 with the lines a terminal would type.
        /// </summary>
        public static GameRoot ToMainMenu()
        {
            Scenes.Install();
            EngineHost.LoadScene(0);
            RunUntil(() => Object.FindObjectOfType<ProfileSelection>() != null);
            Type("", ">ProfileSlot (0)",
                ">_nameInput", "Acme Toys", ">CompanyBrandingPanel(Clone)/_confirmButton",
                ">CharacterCustomizerPanel(Clone)/_nameInput", "Ada", ">CharacterCustomizerPanel(Clone)/_confirmButton");
            RunUntil(() => Object.FindObjectOfType<MainMenu>() != null);
            return Object.FindObjectOfType<GameRoot>();
        }

        /// <summary>
        /// A new freeplay game started from the main menu with the player's lines: the disclaimer dismissed if it
        /// still shows and the campaign map closed if it is open, then single player and a new game; run until the
        /// main game is on.
        /// </summary>
        public static SessionManager ToMainGame(GameRoot root)
        {
            if (Fields.Get<GameObject>(root.MainMenu, "_disclaimerBox").activeSelf)
            {
                Type(">_disclaimerBoxButton");
            }
            if (Fields.Get<LevelOverview>(root.MainMenu, "_levelOverview").gameObject.activeSelf)
            {
                Type(">_levelOverview/_buttonCloseOverview");
                RunUntil(() => Fields.Get<GUIButtonMainmenu>(root.MainMenu, "_singleBtn").isActiveAndEnabled);
            }
            Type(">_singleBtn", ">_startNewGame");
            RunUntil(() => root.CurrentSession != null && root.CurrentSession.GameState != null
                && root.CurrentSession.GameState.CurrentState == root.CurrentSession.GameState.MainGame);
            return root.CurrentSession;
        }

        /// <summary>
        /// The end of a test's game, as the end of the process would be for the next start: the main menu leaves the
        /// backend's static exit event, GameRoot goes (its OnDestroy ends a session and closes the backend), and a
        /// backend left running because a session's end threw is closed.
        /// </summary>
        public static void End(GameRoot root)
        {
            if (root != null && root.MainMenu != null)
            {
                BackendThreadManager.backendExited -= root.MainMenu.ExitSession;
            }
            EngineHost.Reset();
            if ((bool)typeof(BackendThreadManager).GetField("_backendRunning", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
            {
                BackendThreadManager.CloseBackend();
            }
        }

        /// <summary>
        /// Lines as the terminal types them, each followed by two frames (the player's pace).
        /// </summary>
        public static void Type(params string[] lines)
        {
            foreach (string line in lines)
            {
                Player.Type(line);
                EngineHost.RunFrame(1f / 60f);
                EngineHost.RunFrame(1f / 60f);
            }
        }

        /// <summary>
        /// The player's click line for the object (its path, and its number among the objects the player lists with
        /// that path), typed; with the button word if given.
        /// </summary>
        public static void Click(Component part, string button = "")
        {
            string path = PathOf(part.transform);
            int before = 0;
            var seen = new List<GameObject>();
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if ((behaviour is IPointerClickHandler || behaviour is ISelectHandler) && behaviour.isActiveAndEnabled && !seen.Contains(behaviour.gameObject))
                {
                    seen.Add(behaviour.gameObject);
                    if (behaviour.gameObject == part.gameObject)
                    {
                        Type(">" + path + "#" + (before + 1) + " " + button);
                        return;
                    }
                    before += PathOf(behaviour.transform) == path ? 1 : 0;
                }
            }
            Xunit.Assert.Fail(path + " can't be clicked");
        }

        private static string PathOf(Transform transform)
        {
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }

        /// <summary>
        /// Frames until done, for up to 10 seconds: the backend's answers come on other threads.
        /// </summary>
        public static void RunUntil(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                EngineHost.RunFrame(1f / 60f);
                Thread.Sleep(1);
            }
            Xunit.Assert.True(done());
        }
    }

    /// <summary>
    /// The stand-in's game server with what the client sends kept, frame by frame.
    /// </summary>
    public class RecordingServer : GameServer
    {
        private readonly GameServer _server;
        private readonly List<byte> _incoming = new List<byte>();

        public RecordingServer(GameServer server)
        {
            _server = server;
        }

        public List<BytePackage> Received { get; } = new List<BytePackage>();

        /// <summary>
        /// The contents of the messages of this type received so far (for requests: after type and request ID).
        /// </summary>
        public List<FlatBuffers.ByteBuffer> Messages(MessageType type)
        {
            lock (Received)
            {
                return Received.Where(package => package.Type == type).Select(package => new FlatBuffers.ByteBuffer(package.Content)).ToList();
            }
        }

        public List<FlatBuffers.ByteBuffer> Requests(RequestType type)
        {
            lock (Received)
            {
                return Received.Where(package => package.Type == MessageType.RequestMessage && (RequestType)BitConverter.ToUInt16(package.Content, 0) == type)
                    .Select(package => new FlatBuffers.ByteBuffer(package.Content, 4)).ToList();
            }
        }

        /// <summary>
        /// Each StartBackend as the native call has it.
        /// </summary>
        public List<(string Savegame, bool SingleSave, string Mod, bool Remote, bool Load)> Starts { get; } =
            new List<(string, bool, string, bool, bool)>();

        public override void StartBackend(string savegame, bool singleSave, string mod, bool remote, bool load)
        {
            Starts.Add((savegame, singleSave, mod, remote, load));
            _server.StartBackend(savegame, singleSave, mod, remote, load);
        }
        public override void CloseBackend() { _server.CloseBackend(); }
        public override void LocalPlayerConnect() { _server.LocalPlayerConnect(); }
        public override void LocalPlayerDisconnect() { _server.LocalPlayerDisconnect(); }

        public override void SendToBackend(byte[] messages)
        {
            lock (Received)
            {
                _incoming.AddRange(messages);
                while (_incoming.Count >= 5 && _incoming.Count >= 5 + BitConverter.ToInt32(_incoming.ToArray(), 1))
                {
                    int length = BitConverter.ToInt32(_incoming.ToArray(), 1);
                    var package = new BytePackage { Type = (MessageType)_incoming[0], Content = _incoming.GetRange(5, length).ToArray() };
                    byte[] frame = _incoming.GetRange(0, 5 + length).ToArray();
                    _incoming.RemoveRange(0, 5 + length);
                    Received.Add(package);
                    _server.SendToBackend(frame);
                }
            }
        }

        public override byte[] ReceiveFromBackend()
        {
            return _server.ReceiveFromBackend();
        }
    }

    /// <summary>
    /// A game run as the player starts it, on a fresh folder, with the recording server standing in for the backend
    /// stand-in's game server; the derived test class starts the run and keeps its GameRoot in _root.
    /// </summary>
    public abstract class PlayerRun : IDisposable
    {
        protected readonly string _folder = Path.Combine(Path.GetTempPath(), "player-run-" + Guid.NewGuid().ToString("N"));
        protected readonly GameServer _game = new GameServer();
        protected readonly RecordingServer _server;
        protected GameRoot _root;

        protected PlayerRun()
        {
            EngineHost.Reset();
            EngineHost.DataPath = GameFolder.DataPath;
            EngineHost.PersistentDataPath = _folder;
            Backend.Register(Path.Combine(_folder, "backend"));
            Backend.Server = _server = new RecordingServer(_game);
        }

        public void Dispose()
        {
            PlayerStart.End(_root);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The stand-in server holding other game data: the game's base mod (with the manifest folder beside the Mods
        /// folder) copied into the run's folder, its game data changed, and the server's Mods folder pointed there.
        /// </summary>
        protected void ChangeGameData(Action<JsonNode> change)
        {
            string game = Path.GetFullPath(Path.Combine(_game.ModsFolder, ".."));
            string copy = Path.Combine(_folder, "game");
            foreach (string file in Directory.GetFiles(Path.Combine(game, "Mods", "base"), "*", SearchOption.AllDirectories)
                .Concat(new[] { Path.Combine(game, "manifest", "CharacterData.json") }))
            {
                string target = Path.Combine(copy, Path.GetRelativePath(game, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            string gameData = Path.Combine(copy, "Mods", "base", "gamedata", "gamedata.json");
            JsonNode data = JsonNode.Parse(File.ReadAllText(gameData));
            change(data);
            File.WriteAllText(gameData, data.ToJsonString());
            _game.ModsFolder = Path.Combine(copy, "Mods");
        }
    }
}
