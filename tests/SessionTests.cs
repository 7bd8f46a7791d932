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
    /// [session]: the client side of the session: LocalConnection's receive loop against the backend stand-in,
    /// the text input handler on the game's input handler, the login window.
    /// </summary>
    [Collection("Engine")]
    public class SessionTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"));
        readonly List<BytePackage> _received = new List<BytePackage>();

        public SessionTests()
        {
            EngineHost.Reset();
            EngineHost.DataPath = GameFolder.DataPath;
            EngineHost.PersistentDataPath = _folder;
            Backend.Register(Path.Combine(_folder, "backend"));
        }

        public void Dispose()
        {
            DLLInterface.CloseBackend();
            EngineHost.Reset();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ALocalSessionStartsTheGameOnThePlotFollowingThePlayerAndQuitsToTheMenuAndTheDesktop()
        {
            GameRoot root = PlayerStart.ToMainMenu();
            root.InitializeSession(MainMenu.StartMode.SingleplayerWithMod, new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD }, false);
            SessionManager session = root.CurrentSession;
            bool started = false;
            session.GameStarted += () => started = true;

            PlayerStart.RunUntil(() => session.GameState != null && session.GameState.CurrentState == session.GameState.MainGame);
            PlayerStart.RunUntil(() => root.MainCamera.transform.position == session.Player.Object.transform.position);

            Assert.True(started);
            Assert.True(SceneManager.GetSceneByName("Plot01").isLoaded);
            Assert.True(root.MainCamera.gameObject.activeSelf);
            Assert.NotNull(session.Player.Object.GetComponent<MovementStateRepresentation>());

            root.MainMenu.ExitSession();
            EngineHost.RunFrame(1f / 60f);
            Assert.Equal("null", root.CurrentInputReceiverName);
            Assert.Null(root.SessionState);
            Assert.Null(session.GameState.CurrentState);
            PlayerStart.RunUntil(() => root.CurrentInputReceiverName == "InputBlocker");
            Assert.False(EngineHost.QuitRequested);

            root.MainMenu.ExitGame();
            PlayerStart.RunUntil(() => EngineHost.QuitRequested);
        }

        [Fact]
        public void AJoinThroughTheRunnerReachesTheMainGameAndEndsWhenTheServerGoes()
        {
            int port = Runner.FreePort();
            Process runner = Runner.Start("port=" + port, port, _folder);
            try
            {
                GameRoot root = PlayerStart.ToMainMenu();
                // The dispatcher that brings the connection's thread events to the main thread, as server_start starts it.
                U3D.Threading.Dispatcher.Initialize();
                root.InitializeSession(MainMenu.StartMode.Join, new BackendThreadManager.StartParams());
                SessionStateManager sessionState = root.SessionState;
                sessionState.JoinRemoteSessionWithCredentials("Ada", "127.0.0.1", port.ToString());
                SessionManager session = sessionState.Session;
                PlayerStart.RunUntil(() => session.GameState != null && session.GameState.CurrentState == session.GameState.MainGame);
                Assert.Same(sessionState.RunningState, sessionState.State);

                runner.Kill();
                PlayerStart.RunUntil(() => root.SessionState == null);

                Assert.Null(sessionState.State);
                Assert.Null(session.GameState.CurrentState);
            }
            finally
            {
                runner.Kill();
                runner.Dispose();
            }
        }

        [Fact]
        public void AJoinThatCannotConnectGoesBackToTheSetupToRetry()
        {
            GameRoot root = PlayerStart.ToMainMenu();
            U3D.Threading.Dispatcher.Initialize();
            root.InitializeSession(MainMenu.StartMode.Join, new BackendThreadManager.StartParams());
            SessionStateManager sessionState = root.SessionState;

            sessionState.JoinRemoteSessionWithCredentials("Ada", "127.0.0.1", Runner.FreePort().ToString());
            Assert.Same(sessionState.ConnectingState, sessionState.State);
            PlayerStart.RunUntil(() => sessionState.State == sessionState.SetupState);

            Assert.Same(sessionState, root.SessionState);
        }

        [Fact]
        public void LocalConnectionGetsTheGameDataThenAfterClientReadyTheGame()
        {
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD });
            var connection = new LocalConnection();
            connection.OnPackagesArrived += packages => _received.AddRange(packages);
            bool established = false;
            connection.OnConnectionEstablished += () => established = true;

            connection.LocalConnect("player one");
            Assert.True(established);
            Assert.True(connection.Connected());
            UpdateUntil(connection, () => _received.Count > 0);

            Assert.Single(_received);
            Assert.Equal(MessageType.InitGameMessage, _received[0].Type);
            GameDataManifest manifest = GameDataManifest.Deserialize(Encoding.UTF8.GetString(_received[0].Content));
            Assert.Equal(3f, manifest.TuningValues.InteractionRadius);

            new MessageSender(connection).SendClientReadyForGameMessage();
            UpdateUntil(connection, () => _received.Exists(package => package.Type == MessageType.PlayerCharacterSpawnedMessage));

            Assert.Equal(new[] { MessageType.InitGameMessage, MessageType.TimeSyncMessage, MessageType.StateSyncMessage, MessageType.PlayerCharacterSpawnedMessage },
                _received.ConvertAll(package => package.Type));
            var states = new StateSynchronizer();
            states.ReceiveStateSyncPacket(_received[2].Content);
            uint player = BitConverter.ToUInt32(_received[3].Content, 0);
            FlatBuffers.ByteBuffer name;
            Assert.True(states.TryGetStateOfObject(player, StateType.Name, out name));
            Assert.Equal("player one", engineflats.NameState.GetRootAsNameState(name).Name);
            Assert.True(_received[3].ReceivedAt >= _received[0].ReceivedAt);

            connection.Disconnect();
            Assert.False(connection.Connected());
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
