using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The chat's text input taking the keys in a local session, a server started and joined from the console;
    /// LocalConnection's receive loop against the backend stand-in.
    /// </summary>
    [Collection("Engine")]
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance keeps savegames and the backend folder of parallel or
        /// earlier runs apart; Dispose deletes it recursively.
        /// </summary>
        readonly string _folder = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled by the connection's OnPackagesArrived event, in arrival order, for the framing
        /// test only.
        /// </summary>
        readonly List<BytePackage> _received = new List<BytePackage>();
        GameRoot _root;

        public SessionTests()
        {
            EngineHost.Reset();
            // The paths are assigned after the reset so that they apply to this test's host.
            EngineHost.DataPath = GameFolder.DataPath;
            EngineHost.PersistentDataPath = _folder;
            Backend.Register(Path.Combine(_folder, "backend"));
        }

        public void Dispose()
        {
            // The framing test never opens a menu, so _root is still null when this runs for it.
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
            _root = PlayerStart.ToMainMenuWith("console=true");
            return _root;
        }

        [Fact]
        public void AServerStartedAndJoinedFromTheConsoleReachesTheMainGameAndItsStopEndsTheSession()
        {
            // The port is picked once so the same number goes both into the server's args and into
            // the connect command.
            int port = Runner.FreePort();
            GameRoot root = MenuWithConsole();
            try
            {
                // The runner of game/backend, here with the test's savegames folder (the call's form keeps the space in
                // its argument); joined once it takes connections.
                PlayerStart.Type(">_disclaimerBoxButton", "<BackQuote>", "!server_start(\"args=port=" + port + " folder=" + _folder + "\")");
                // Connecting only once the port listens keeps the connect from racing the server's
                // start-up.
                PlayerStart.RunUntil(() => Runner.Listens(port));
                PlayerStart.Type("!connect \"127.0.0.1\" " + port + " \"Ada\"");
                PlayerStart.RunUntil(() => root.CurrentSession != null && root.CurrentSession.GameState != null
                    && root.CurrentSession.GameState.CurrentState == root.CurrentSession.GameState.MainGame);
                // These are captured before the stop, because root.SessionState becomes null
                // afterwards and the assertions need the old objects.
                SessionStateManager sessionState = root.SessionState;
                SessionManager session = root.CurrentSession;
                // Idle past the runner's ping interval: the pings are answered, and the world still answers the pause.
                var idle = Stopwatch.StartNew();
                // The wait is 1500 ms of wall-clock time, with frames running throughout.
                PlayerStart.RunUntil(() => idle.ElapsedMilliseconds > 1500);
                PlayerStart.Type(">PauseButton");
                PlayerStart.RunUntil(() => session.TimeManager.Timescale == 0f);
                // Pausing sets the timescale to zero but keeps the session in its running state.
                Assert.Same(sessionState.RunningState, sessionState.State);

                PlayerStart.Type(">Console(Clone)/Panel/Input", "!server_stop");
                PlayerStart.RunUntil(() => root.SessionState == null);

                Assert.Null(sessionState.State);
                Assert.Null(session.GameState.CurrentState);
            }
            finally
            {
                // The finally block closes the backend process even when an assertion above fails.
                BackendProcessManager.CloseBackend();
            }
        }

        [Fact]
        public void LocalConnectionPutsTogetherFramesThatComeInPieces()
        {
            // The backend is started before Backend.Server is read, so that the wrapper wraps the
            // started server.
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD });
            var server = new DribblingServer(Backend.Server);
            Backend.Server = server;
            var connection = new LocalConnection();
            connection.OnPackagesArrived += packages => _received.AddRange(packages);

            connection.LocalConnect("player one");
            new MessageSender(connection).SendClientReadyForGameMessage();
            UpdateUntil(connection, () => _received.Exists(package => package.Type == MessageType.PlayerCharacterSpawnedMessage));
            connection.Disconnect();

            // Each frame carries at least a 1-byte type and a 4-byte length. Four frames are
            // therefore at least 20 bytes, which needs at least 7 pieces of 3 bytes.
            Assert.True(server.Pieces > 4);
            Assert.Equal(new[] { MessageType.InitGameMessage, MessageType.TimeSyncMessage, MessageType.StateSyncMessage, MessageType.PlayerCharacterSpawnedMessage },
                _received.ConvertAll(package => package.Type));
            // Rebuilding the frames from the packages must give back the exact sent bytes, so
            // nothing is lost, duplicated or reordered across piece boundaries.
            Assert.Equal(server.Sent, Frames(_received));
        }

        [Fact]
        public void TheChatsTextInputTakesTheMovementKeysFromTheGameUntilItEnds()
        {
            var server = new RecordingServer(Backend.Server);
            Backend.Server = server;
            GameRoot root = _root = PlayerStart.ToMainMenu();
            PlayerStart.ToMainGame(root);
            Func<int> moves = () => server.Messages(MessageType.MovementChangeMessage).Count;

            // While the chat is typed into, W sends no movement; once the text is sent, it moves the player again.
            PlayerStart.Type("<Return>");
            // This baseline is taken after Return has focused the chat input.
            int before = moves();
            PlayerStart.Type("<W>");
            Assert.Equal(before, moves());
            PlayerStart.Type("Hello", "<W>");
            PlayerStart.RunUntil(() => moves() > before);
            // Single fails unless exactly one chat message was recorded; its payload is decoded as
            // a SendChatMessage.
            Assert.Equal("Hello", chatflats.SendChatMessage.GetRootAsSendChatMessage(server.Messages(MessageType.ChatMessage).Single()).Message);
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
                // The lock serialises calls that touch _pending and Sent.
                lock (_pending)
                {
                    // Every call first drains whatever the wrapped server has queued. Sent keeps
                    // the whole unchunked stream for the final comparison.
                    byte[] frames = _server.ReceiveFromBackend();
                    if (frames != null)
                    {
                        _pending.AddRange(frames);
                        Sent.AddRange(frames);
                    }
                    if (_pending.Count == 0)
                    {
                        // Null is returned only when there are neither new bytes nor leftover
                        // bytes.
                        return null;
                    }
                    // At most 3 bytes go out per call; for example, 8 pending bytes go out as 3, 3
                    // and 2 over three calls.
                    byte[] piece = _pending.GetRange(0, Math.Min(3, _pending.Count)).ToArray();
                    _pending.RemoveRange(0, piece.Length);
                    Pieces++;
                    return piece;
                }
            }
        }

        /// <summary>
        /// Re-encodes packages as type byte, then a 4-byte unsigned length, then the content.
        /// BitConverter uses the machine's byte order.
        /// </summary>
        static List<byte> Frames(List<BytePackage> packages)
        {
            var bytes = new List<byte>();
            foreach (BytePackage package in packages)
            {
                // Null content counts as length 0 and adds no body bytes.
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

        /// <summary>
        /// Pumps DoUpdate every 5 ms until the condition holds, and fails the test after 10
        /// seconds.
        /// </summary>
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
