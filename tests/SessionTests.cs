using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [session]: a local session started and quit as the player does, a join through the console's connect to the
    /// runner; LocalConnection's receive loop against the backend stand-in, the text input handler on the game's input
    /// handler.
    /// </summary>
    [Collection("Engine")]
    public class SessionTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"));
        readonly List<BytePackage> _received = new List<BytePackage>();
        GameRoot _root;

        public SessionTests()
        {
            EngineHost.Reset();
            EngineHost.DataPath = GameFolder.DataPath;
            EngineHost.PersistentDataPath = _folder;
            Backend.Register(Path.Combine(_folder, "backend"));
        }

        public void Dispose()
        {
            PlayerStart.End(_root);
            DLLInterface.CloseBackend();
            EngineHost.Reset();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The main menu of a game started as `console=true` starts it.
        /// </summary>
        GameRoot MenuWithConsole()
        {
            string[] original = Environment.GetCommandLineArgs();
            CommandLine.Set(original[0], "console=true");
            try
            {
                _root = PlayerStart.ToMainMenu();
            }
            finally
            {
                CommandLine.Set(original);
            }
            return _root;
        }

        [Fact]
        public void ALocalSessionStartsTheGameOnThePlotFollowingThePlayerAndItsQuitGivesTheInputBackToTheMenu()
        {
            GameRoot root = _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(root);
            PlayerStart.RunUntil(() => root.MainCamera.transform.position == session.Player.Object.transform.position);

            Assert.True(SceneManager.GetSceneByName("Plot01").isLoaded);
            Assert.True(root.MainCamera.gameObject.activeSelf);
            Assert.NotNull(session.Player.Object.GetComponent<MovementStateRepresentation>());

            PlayerStart.Type("<Escape>", "<Escape>", "<Escape>", ">_quitSessionBtn");
            Assert.Null(root.SessionState);
            Assert.Null(session.GameState.CurrentState);
            PlayerStart.RunUntil(() => root.CurrentInputReceiverName == "InputBlocker");
        }

        [Fact]
        public void AServerStartedAndJoinedFromTheConsoleReachesTheMainGameAndItsStopEndsTheSession()
        {
            int port = Runner.FreePort();
            GameRoot root = MenuWithConsole();
            try
            {
                // The runner of game/backend, here with the test's savegames folder (the call's form keeps the space in
                // its argument); joined once it takes connections.
                PlayerStart.Type(">_disclaimerBoxButton", "<BackQuote>", "!server_start(\"args=port=" + port + " folder=" + _folder + "\")");
                PlayerStart.RunUntil(() => Runner.Listens(port));
                PlayerStart.Type("!connect \"127.0.0.1\" " + port + " \"Ada\"");
                PlayerStart.RunUntil(() => root.CurrentSession != null && root.CurrentSession.GameState != null
                    && root.CurrentSession.GameState.CurrentState == root.CurrentSession.GameState.MainGame);
                SessionStateManager sessionState = root.SessionState;
                SessionManager session = root.CurrentSession;
                Assert.Same(sessionState.RunningState, sessionState.State);

                PlayerStart.Type(">Console(Clone)/Panel/Input", "!server_stop");
                PlayerStart.RunUntil(() => root.SessionState == null);

                Assert.Null(sessionState.State);
                Assert.Null(session.GameState.CurrentState);
            }
            finally
            {
                BackendProcessManager.CloseBackend();
            }
        }

        [Fact]
        public void LocalConnectionPutsTogetherFramesThatComeInPieces()
        {
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD });
            var server = new DribblingServer(Backend.Server);
            Backend.Server = server;
            var connection = new LocalConnection();
            connection.OnPackagesArrived += packages => _received.AddRange(packages);

            connection.LocalConnect("player one");
            new MessageSender(connection).SendClientReadyForGameMessage();
            UpdateUntil(connection, () => _received.Exists(package => package.Type == MessageType.PlayerCharacterSpawnedMessage));
            connection.Disconnect();

            Assert.True(server.Pieces > 4);
            Assert.Equal(new[] { MessageType.InitGameMessage, MessageType.TimeSyncMessage, MessageType.StateSyncMessage, MessageType.PlayerCharacterSpawnedMessage },
                _received.ConvertAll(package => package.Type));
            Assert.Equal(server.Sent, Frames(_received));
        }

        [Fact]
        public void TextInputTakesTheKeysFromTheGameUntilItEnds()
        {
            var bindings = ScriptableObject.CreateInstance<KeyBindingAsset>();
            bindings.ActionBindings.Add(new KeyBindingAsset.ActionBinding { Key = KeyCode.Tab, Type = InputActionTrigger.Down, Action = InputAction.Use });
            bindings.StateBindings.Add(new KeyBindingAsset.StateBinding { Key = KeyCode.UpArrow, State = InputState.MoveUp });
            var input = new InputHandler(bindings);
            var game = new RecordingReceiver();
            input.PushReceiver(game);
            var textInput = new TextInputHandler(input);

            Press(input, KeyCode.Tab);
            textInput.StartTextInput();
            Press(input, KeyCode.Tab);
            Press(input, KeyCode.UpArrow);
            textInput.EndTextInput();
            Press(input, KeyCode.UpArrow);

            Assert.Equal(new[] { InputAction.Use }, game.Actions);
            Assert.Equal(new[] { InputState.MoveUp, InputState.MoveUp }, game.States);
            Assert.Equal("RecordingReceiver", input.GetCurrentReceiverName());
        }

        /// <summary>
        /// Hands out the frames the stand-in's game server queues a few bytes at a time.
        /// </summary>
        class DribblingServer : GameServer
        {
            readonly GameServer _server;
            readonly List<byte> _pending = new List<byte>();

            public DribblingServer(GameServer server)
            {
                _server = server;
            }

            public List<byte> Sent { get; } = new List<byte>();
            public int Pieces { get; private set; }

            public override void LocalPlayerConnect() { _server.LocalPlayerConnect(); }
            public override void LocalPlayerDisconnect() { _server.LocalPlayerDisconnect(); }
            public override void SendToBackend(byte[] messages) { _server.SendToBackend(messages); }
            public override void CloseBackend() { _server.CloseBackend(); }

            public override byte[] ReceiveFromBackend()
            {
                lock (_pending)
                {
                    byte[] frames = _server.ReceiveFromBackend();
                    if (frames != null)
                    {
                        _pending.AddRange(frames);
                        Sent.AddRange(frames);
                    }
                    if (_pending.Count == 0)
                    {
                        return null;
                    }
                    byte[] piece = _pending.GetRange(0, Math.Min(3, _pending.Count)).ToArray();
                    _pending.RemoveRange(0, piece.Length);
                    Pieces++;
                    return piece;
                }
            }
        }

        class RecordingReceiver : IInputReceiver
        {
            public readonly List<InputAction> Actions = new List<InputAction>();
            public readonly List<InputState> States = new List<InputState>();

            public bool HandleInputAction(InputAction action)
            {
                Actions.Add(action);
                return true;
            }

            public void HandleStateChange(InputStateData state)
            {
                States.Add(state.InputState);
            }

            public void OnFocusLost(InputStates states, FocusLostReason reason) { }
            public void OnFocus(InputStates states, FocusReason reason) { }
            public bool BlocksState(InputState state) { return false; }
        }

        /// <summary>
        /// The key goes down in one frame and up in the next.
        /// </summary>
        static void Press(InputHandler input, KeyCode key)
        {
            EngineHost.PressKey(key);
            EngineHost.RunFrame(0.02f);
            input.DoUpdate();
            EngineHost.RunFrame(0.02f);
            input.DoUpdate();
        }

        static List<byte> Frames(List<BytePackage> packages)
        {
            var bytes = new List<byte>();
            foreach (BytePackage package in packages)
            {
                int length = package.Content == null ? 0 : package.Content.Length;
                bytes.Add((byte)package.Type);
                bytes.AddRange(BitConverter.GetBytes((uint)length));
                if (package.Content != null)
                {
                    bytes.AddRange(package.Content);
                }
            }
            return bytes;
        }

        static void UpdateUntil(Connection connection, Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "nothing came within 10 s");
                connection.DoUpdate();
                Thread.Sleep(5);
            }
        }
    }
}
