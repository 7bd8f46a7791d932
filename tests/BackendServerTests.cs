using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using BackendStandIn;
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.Backend;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [backend-server]: the backend stand-in's game server answering the game's own connection code, in-process
    /// through DLLInterface and over TCP from the runner.
    /// </summary>
    [Collection("Engine")]
    public class BackendServerTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "backend-server-" + Guid.NewGuid().ToString("N"));
        readonly List<BytePackage> _received = new List<BytePackage>();

        public BackendServerTests()
        {
            Backend.Register(_folder);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void HandshakeGetsTheModsGameDataAsInitGameMessage()
        {
            BackendConnection connection = StartLocal();

            connection.Connect("player one");
            connection.Update();

            Assert.Single(_received);
            Assert.Equal(MessageType.InitGameMessage, _received[0].Type);
            GameDataManifest manifest = GameDataManifest.Deserialize(Encoding.UTF8.GetString(_received[0].Content));
            GameDB gameDB = GameDBCreator.CreateGameDB(AssetCollections.Empty(), manifest);
            Assert.NotEmpty(manifest.BuildableProperties);
            Assert.Equal(3f, manifest.TuningValues.InteractionRadius);
            foreach (int module in manifest.Modules.Keys)
            {
                Assert.True(gameDB.Modules.ContainsKey((ushort)module));
            }
            foreach (int productType in manifest.ProductTypes.Keys)
            {
                Assert.Equal(manifest.ProductTypes[productType].Name, gameDB.ProductTypes[(ushort)productType].Name);
            }
        }

        [Fact]
        public void ClientReadyGetsTimeSyncThenThePlayersStatesThenItsSpawn()
        {
            BackendConnection connection = StartLocal();
            connection.Connect("player one");
            connection.Update();
            _received.Clear();

            new MessageSender(connection).SendClientReadyForGameMessage();
            connection.Update();

            Assert.Equal(new[] { MessageType.TimeSyncMessage, MessageType.StateSyncMessage, MessageType.PlayerCharacterSpawnedMessage },
                _received.ConvertAll(package => package.Type));
            Assert.Equal(1, engineflats.TimeSyncMessage.GetRootAsTimeSyncMessage(new ByteBuffer(_received[0].Content)).Timescale);
            var states = new StateSynchronizer();
            states.ReceiveStateSyncPacket(_received[1].Content);
            uint player = BitConverter.ToUInt32(_received[2].Content, 0);
            ByteBuffer state;
            Assert.True(states.TryGetStateOfObject(player, StateType.PartOfCompanyState, out state));
            uint company = engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(state).CompanyID;
            Assert.NotEqual(0u, company);
            Assert.True(states.TryGetStateOfObject(player, StateType.Movable, out state));
            Assert.True(states.TryGetStateOfObject(player, StateType.CharacterLook, out state));
            Assert.True(states.TryGetStateOfObject(player, StateType.Name, out state));
            Assert.Equal("player one", engineflats.NameState.GetRootAsNameState(state).Name);
            Assert.True(states.TryGetStateOfObject(company, StateType.ConstructionPossibilitiesStateType, out state));
            Assert.Equal(new ushort[] { 100, 101, 102, 103, 104, 105, 106, 107, 108, 109 }, engineflats.ConstructionPossibilitiesState.GetRootAsConstructionPossibilitiesState(state).GetPossibleBuildablesArray());
            Assert.True(states.TryGetStateOfObject(company, StateType.Account, out state));
            Assert.Equal(100000, engineflats.AccountState.GetRootAsAccountState(state).Balance);
            Assert.True(states.TryGetStateOfObject(company, StateType.Company, out state));
            Assert.True(states.TryGetStateOfObject(World.GlobalObject, StateType.GameTime, out state));
            Assert.Equal(60f, engineflats.GameTimeState.GetRootAsGameTimeState(state).SecondsPerDay);
            Assert.True(states.TryGetStateOfObject(World.GlobalObject, StateType.TuningFactorsStateType, out state));
        }

        [Fact]
        public void CanBuildIsAnsweredYesAndBuildMakesTheEntity()
        {
            BackendConnection connection = StartLocal();
            var sender = new MessageSender(connection);
            uint player = EnterGame(connection, sender, "player one");

            var answers = new List<byte>();
            sender.Requests.SendCanBuild((id, content, offset) => answers.Add(content[offset]), new Coordinate2(4, 5), 0, 100);
            connection.Update();
            Assert.Equal(new[] { (byte)GalroLio.GUI.BuildableRequestResult.Success }, answers);

            _received.Clear();
            sender.SendBuildMessage(new Coordinate2(4, 5), 2, 100);
            connection.Update();

            Assert.Equal(MessageType.StateSyncMessage, _received[0].Type);
            var states = new StateSynchronizer();
            states.ReceiveStateSyncPacket(_received[0].Content);
            uint entity = player + 1;
            ByteBuffer state;
            Assert.True(states.TryGetStateOfObject(entity, StateType.TileTransform, out state));
            var transform = engineflats.TileTransformState.GetRootAsTileTransformState(state);
            Assert.Equal(4, transform.Position.Value.X);
            Assert.Equal(5, transform.Position.Value.Y);
            Assert.Equal(2, transform.Rotation);
            Assert.True(states.TryGetStateOfObject(entity, StateType.ObjectLook, out state));
            Assert.Equal("bld_workbench", engineflats.ObjectLookState.GetRootAsObjectLookState(state).ModelAssetID);
            Assert.True(states.TryGetStateOfObject(entity, StateType.PartOfCompanyState, out state));
            Assert.Equal(player - 1, engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(state).CompanyID);
        }

        [Fact]
        public void PauseAndFastForwardAreAnsweredWithATimeSync()
        {
            BackendConnection connection = StartLocal();
            var sender = new MessageSender(connection);
            EnterGame(connection, sender, "player one");
            _received.Clear();

            sender.SendPauseMessage(true);
            connection.Update();
            sender.SendFastForwardMessage(3);
            connection.Update();

            List<BytePackage> timeSyncs = _received.FindAll(package => package.Type == MessageType.TimeSyncMessage);
            Assert.Equal(2, timeSyncs.Count);
            Assert.Equal(0, engineflats.TimeSyncMessage.GetRootAsTimeSyncMessage(new ByteBuffer(timeSyncs[0].Content)).Timescale);
            Assert.Equal(3, engineflats.TimeSyncMessage.GetRootAsTimeSyncMessage(new ByteBuffer(timeSyncs[1].Content)).Timescale);
        }

        [Fact]
        public void SaveWritesTheWorldWhichTheSavegameListAndALoadGiveBack()
        {
            BackendConnection connection = StartLocal();
            var sender = new MessageSender(connection);
            uint player = EnterGame(connection, sender, "player one");

            var saved = new List<bool>();
            var savegames = new List<string>();
            sender.Requests.SendSaveGameRequest((id, content, offset) => saved.Add(content[offset] == 1), "FRP_test.sav");
            sender.Requests.SendGetSavegamesRequest((id, content, offset) =>
            {
                var answer = engineflats.SavegamesAnswer.GetRootAsSavegamesAnswer(new ByteBuffer(content, offset));
                for (int i = 0; i < answer.SavegamesLength; i++)
                {
                    savegames.Add(answer.Savegames(i));
                }
            });
            connection.Update();

            Assert.Equal(new[] { true }, saved);
            Assert.Equal(new[] { "FRP_test.sav" }, savegames);
            Assert.True(DLLInterface.SavegameExists("FRP_test.sav"));

            DLLInterface.CloseBackend();
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Load = true, Savegame = "FRP_test.sav" });
            connection = new BackendConnection();
            Assert.Equal(player, EnterGame(connection, new MessageSender(connection), "player one"));
            DLLInterface.CloseBackend();
        }

        [Fact]
        public void RemoteConnectionToTheRunnerGetsTheGameAndAnswers()
        {
            int port = Runner.FreePort();
            Process runner = Runner.Start("port=" + port, port, _folder);
            try
            {
                Dispatcher();
                var connection = new RemoteConnection();
                connection.OnPackagesArrived += packages => _received.AddRange(packages);
                var sender = new MessageSender(connection);
                connection.RemoteConnect("player one", "127.0.0.1", port);

                RunFramesUntil(connection, () => _received.Count > 0);
                Assert.Equal(MessageType.InitGameMessage, _received[0].Type);
                Assert.Equal(60f, GameDataManifest.Deserialize(Encoding.UTF8.GetString(_received[0].Content)).TuningValues.SecondsPerDay);

                // Idle past the runner's ping interval: the pings are answered and keep nothing else from coming.
                RunFramesFor(connection, 1500);
                sender.SendClientReadyForGameMessage();
                RunFramesUntil(connection, () => _received.Exists(package => package.Type == MessageType.PlayerCharacterSpawnedMessage));
                Assert.Equal(new[] { MessageType.InitGameMessage, MessageType.TimeSyncMessage, MessageType.StateSyncMessage, MessageType.PlayerCharacterSpawnedMessage },
                    _received.ConvertAll(package => package.Type));

                var saved = new List<bool>();
                sender.Requests.SendSaveGameRequest((id, content, offset) => saved.Add(content[offset] == 1), "FRP_remote.sav");
                RunFramesUntil(connection, () => saved.Count > 0);
                Assert.Equal(new[] { true }, saved);
                Assert.True(File.Exists(Path.Combine(_folder, "savegames", "FRP_remote.sav")));

                connection.Disconnect();
            }
            finally
            {
                runner.Kill();
                runner.Dispose();
            }
        }

        [Fact]
        public void TestConnectionsPlayModeTestPassesAgainstTheRunner()
        {
            Process runner = Runner.Start("", 9090, _folder);
            try
            {
                Dispatcher();
                IEnumerator test = new TestConnection().TestConnectionWithEnumeratorPasses();
                while (test.MoveNext())
                {
                    EngineHost.RunFrame(0.02f);
                    Thread.Sleep(20);
                }
            }
            finally
            {
                runner.Kill();
                runner.Dispose();
            }
        }

        /// <summary>
        /// What LocalConnection does (SendBuffer, handshake), with the receive step it still lacks: the frames
        /// ReceiveFromBackend gives are cut into BytePackages and handed out by Connection.DoUpdate.
        /// </summary>
        internal class BackendConnection : Connection
        {
            public BackendConnection()
            {
                _connectionType = Type.Local;
                ServerName = "127.0.0.1";
            }

            public void Connect(string playerName)
            {
                ClientName = playerName;
                DLLInterface.LocalPlayerConnect();
                SendStartCommunicationPackage();
            }

            public unsafe void Update()
            {
                byte* buffer;
                int size;
                DLLInterface.ReceiveFromBackend(&buffer, &size);
                byte[] bytes = new ReadOnlySpan<byte>(buffer, size).ToArray();
                for (int position = 0; position < bytes.Length;)
                {
                    int length = (int)BitConverter.ToUInt32(bytes, position + 1);
                    _backPackages.Add(new BytePackage { Type = (MessageType)bytes[position], Content = bytes[(position + 5)..(position + 5 + length)] });
                    position += 5 + length;
                }
                DoUpdate();
            }

            public override bool Connected()
            {
                return true;
            }

            public override void Disconnect()
            {
                DLLInterface.LocalPlayerDisconnect();
            }

            protected override void SendBuffer(byte[] buffer)
            {
                IntPtr copy = Marshal.AllocHGlobal(buffer.Length);
                Marshal.Copy(buffer, 0, copy, buffer.Length);
                DLLInterface.SendToBackend(copy, buffer.Length);
                Marshal.FreeHGlobal(copy);
            }

            protected override void SendStartCommunicationPackage()
            {
                var builder = new FlatBufferBuilder(128);
                StringOffset name = builder.CreateString(ClientName);
                builder.Finish(communicationflats.StartCommunication.CreateStartCommunication(builder, 0u, communicationflats.ClientType.Unity, name).Value);
                SendBytePackage(MessageType.StartCommunicationPackage, builder.SizedByteArray());
            }
        }

        /// <summary>
        /// The backend started as GameRoot starts it for a freeplay game, and a connection whose packages are kept.
        /// </summary>
        BackendConnection StartLocal()
        {
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD });
            var connection = new BackendConnection();
            connection.OnPackagesArrived += packages => _received.AddRange(packages);
            return connection;
        }

        /// <summary>
        /// Handshake and ClientReady; gives the ID of the spawned player.
        /// </summary>
        static uint EnterGame(BackendConnection connection, MessageSender sender, string playerName)
        {
            uint player = 0;
            connection.OnPackagesArrived += packages =>
            {
                foreach (BytePackage package in packages)
                {
                    if (package.Type == MessageType.PlayerCharacterSpawnedMessage)
                    {
                        player = BitConverter.ToUInt32(package.Content, 0);
                    }
                }
            };
            connection.Connect(playerName);
            sender.SendClientReadyForGameMessage();
            connection.Update();
            return player;
        }

        static void RunFramesUntil(Connection connection, Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "nothing came within 10 s");
                RunFrame(connection);
            }
        }

        static void RunFramesFor(Connection connection, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                RunFrame(connection);
            }
        }

        static void RunFrame(Connection connection)
        {
            EngineHost.RunFrame(0.02f);
            connection.DoUpdate();
            Thread.Sleep(10);
        }

        /// <summary>
        /// RemoteConnection raises its events through U3D's main-thread dispatcher.
        /// </summary>
        static void Dispatcher()
        {
            EngineHost.Reset();
            U3D.Threading.Dispatcher.Initialize();
        }
    }
}
