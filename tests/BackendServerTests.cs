using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BackendStandIn;
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.Backend;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The backend stand-in's game server answering a client: the client's frames are made as the game's
    /// Connection makes them, with the game's generated tables, and the answers read with the game's code.
    /// </summary>
    public class BackendServerTests : IDisposable
    {
        readonly string _folder;
        readonly GameServer _server;

        public BackendServerTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "backend-server-tests-" + Guid.NewGuid().ToString("N"));
            Savegames.Open(Path.Combine(_folder, "savegames"));
            _server = new GameServer();
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void HandshakeGetsTheModsGameDataAsInitGameMessage()
        {
            _server.StartBackend(null, false, BackendThreadManager.StartParams.FREEPLAY_MOD, false, false);
            _server.LocalPlayerConnect();

            _server.SendToBackend(Handshake("player one"));
            List<Received> frames = Cut(_server.ReceiveFromBackend());

            Assert.Single(frames);
            Assert.Equal(MessageType.InitGameMessage, frames[0].Type);
            GameDataManifest manifest = GameDataManifest.Deserialize(Encoding.UTF8.GetString(frames[0].Content));
            GameDB gameDB = GameDBCreator.CreateGameDB(Assets(), manifest);
            Assert.NotEmpty(manifest.BuildableProperties);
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
            EnterGame("player one");
            _server.SendToBackend(Frame(MessageType.ClientReadyForGameMessage, new byte[0]));
            List<Received> frames = Cut(_server.ReceiveFromBackend());

            Assert.Equal(new[] { MessageType.TimeSyncMessage, MessageType.StateSyncMessage, MessageType.PlayerCharacterSpawnedMessage },
                frames.ConvertAll(frame => frame.Type));
            var timeSync = engineflats.TimeSyncMessage.GetRootAsTimeSyncMessage(new ByteBuffer(frames[0].Content));
            Assert.Equal(1, timeSync.Timescale);
            var states = new StateSynchronizer();
            states.ReceiveStateSyncPacket(frames[1].Content);
            uint player = BitConverter.ToUInt32(frames[2].Content, 0);
            ByteBuffer state;
            Assert.True(states.TryGetStateOfObject(player, StateType.PartOfCompanyState, out state));
            uint company = engineflats.PartOfCompanyState.GetRootAsPartOfCompanyState(state).CompanyID;
            Assert.NotEqual(0u, company);
            Assert.True(states.TryGetStateOfObject(player, StateType.TileTransform, out state));
            Assert.True(states.TryGetStateOfObject(player, StateType.CharacterLook, out state));
            Assert.True(states.TryGetStateOfObject(player, StateType.Name, out state));
            Assert.Equal("player one", engineflats.NameState.GetRootAsNameState(state).Name);
            Assert.True(states.TryGetStateOfObject(company, StateType.ConstructionPossibilitiesStateType, out state));
            Assert.Equal(new ushort[] { 100, 101 }, engineflats.ConstructionPossibilitiesState.GetRootAsConstructionPossibilitiesState(state).GetPossibleBuildablesArray());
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
            uint player = EnterGame("player one");

            var builder = new FlatBufferBuilder(64);
            engineflats.CanBuildRequest.StartCanBuildRequest(builder);
            engineflats.CanBuildRequest.AddPosition(builder, engineflats.Coordinate2.CreateCoordinate2(builder, 4, 5));
            engineflats.CanBuildRequest.AddBuildableID(builder, 100);
            builder.Finish(engineflats.CanBuildRequest.EndCanBuildRequest(builder).Value);
            _server.SendToBackend(Request(RequestType.CanBuildRequest, 7, builder.SizedByteArray()));
            List<Received> frames = Cut(_server.ReceiveFromBackend());
            Assert.Equal(MessageType.ResponseMessage, frames[0].Type);
            Assert.Equal(new byte[] { 7, 0, (byte)GalroLio.GUI.BuildableRequestResult.Success }, frames[0].Content);

            builder.Clear();
            engineflats.BuildMessage.StartBuildMessage(builder);
            engineflats.BuildMessage.AddPosition(builder, engineflats.Coordinate2.CreateCoordinate2(builder, 4, 5));
            engineflats.BuildMessage.AddRotation(builder, 2);
            engineflats.BuildMessage.AddBuildableID(builder, 100);
            builder.Finish(engineflats.BuildMessage.EndBuildMessage(builder).Value);
            _server.SendToBackend(Frame(MessageType.BuildMessage, builder.SizedByteArray()));
            frames = Cut(_server.ReceiveFromBackend());

            Assert.Equal(MessageType.StateSyncMessage, frames[0].Type);
            var states = new StateSynchronizer();
            states.ReceiveStateSyncPacket(frames[0].Content);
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
            EnterGame("player one");

            _server.SendToBackend(Frame(MessageType.SetTimescaleMessage, new byte[] { 0 }));
            List<Received> frames = Cut(_server.ReceiveFromBackend());
            Assert.Equal(MessageType.TimeSyncMessage, frames[0].Type);
            Assert.Equal(0, engineflats.TimeSyncMessage.GetRootAsTimeSyncMessage(new ByteBuffer(frames[0].Content)).Timescale);

            _server.SendToBackend(Frame(MessageType.SetTimescaleMessage, new byte[] { 3 }));
            frames = Cut(_server.ReceiveFromBackend());
            Assert.Equal(3, engineflats.TimeSyncMessage.GetRootAsTimeSyncMessage(new ByteBuffer(frames[0].Content)).Timescale);
        }

        [Fact]
        public void SaveWritesTheWorldWhichTheSavegameListAndALoadGiveBack()
        {
            uint player = EnterGame("player one");

            var builder = new FlatBufferBuilder(64);
            StringOffset file = builder.CreateString("FRP_test.sav");
            engineflats.SaveGameRequest.StartSaveGameRequest(builder);
            engineflats.SaveGameRequest.AddSaveFile(builder, file);
            builder.Finish(engineflats.SaveGameRequest.EndSaveGameRequest(builder).Value);
            _server.SendToBackend(Request(RequestType.SaveGameRequest, 1, builder.SizedByteArray()));
            _server.SendToBackend(Request(RequestType.GetSavegamesRequest, 2, new byte[0]));
            List<Received> frames = Cut(_server.ReceiveFromBackend());

            Assert.Equal(new byte[] { 1, 0, 1 }, frames[0].Content);
            Assert.Equal(2, BitConverter.ToUInt16(frames[1].Content, 0));
            var answer = engineflats.SavegamesAnswer.GetRootAsSavegamesAnswer(new ByteBuffer(frames[1].Content, 2));
            Assert.Equal(1, answer.SavegamesLength);
            Assert.Equal("FRP_test.sav", answer.Savegames(0));

            _server.CloseBackend();
            _server.StartBackend("FRP_test.sav", false, null, false, true);
            Assert.Equal(player, EnterGame("player one"));
        }

        [Fact]
        public void RunnerServesTheSameOverTcpWithPings()
        {
            int port = FreePort();
            Process runner = StartRunner(port);
            try
            {
                using (var client = Connect(port))
                {
                NetworkStream stream = client.GetStream();
                byte[] handshake = Handshake("player one");
                stream.Write(handshake, 0, handshake.Length);
                var reader = new BinaryReader(stream);

                var type = (MessageType)reader.ReadByte();
                byte[] content = reader.ReadBytes((int)reader.ReadUInt32());
                Assert.Equal(MessageType.InitGameMessage, type);
                Assert.NotNull(GameDataManifest.Deserialize(Encoding.UTF8.GetString(content)).TuningValues);

                Assert.Equal(MessageType.PingPackage, (MessageType)reader.ReadByte());
                Assert.Equal(0u, reader.ReadUInt32());
                }
            }
            finally
            {
                runner.Kill();
                runner.Dispose();
            }
        }

        /// <summary>
        /// Handshake and ClientReady, then the frames up to there are dropped; gives the player's ID.
        /// </summary>
        uint EnterGame(string playerName)
        {
            if (_server.World == null)
            {
                _server.StartBackend(null, false, BackendThreadManager.StartParams.FREEPLAY_MOD, false, false);
            }
            _server.LocalPlayerConnect();
            _server.SendToBackend(Handshake(playerName));
            _server.SendToBackend(Frame(MessageType.ClientReadyForGameMessage, new byte[0]));
            List<Received> frames = Cut(_server.ReceiveFromBackend());
            return BitConverter.ToUInt32(frames[frames.Count - 1].Content, 0);
        }

        /// <summary>
        /// The handshake as LocalConnection and RemoteConnection send it.
        /// </summary>
        static byte[] Handshake(string clientName)
        {
            var builder = new FlatBufferBuilder(128);
            StringOffset name = builder.CreateString(clientName);
            var start = communicationflats.StartCommunication.CreateStartCommunication(builder, 0u, communicationflats.ClientType.Unity, name);
            builder.Finish(start.Value);
            return Frame(MessageType.StartCommunicationPackage, builder.SizedByteArray());
        }

        /// <summary>
        /// A frame as Connection.SendBytePackage writes it.
        /// </summary>
        static byte[] Frame(MessageType type, byte[] content)
        {
            var frame = new List<byte> { (byte)type };
            frame.AddRange(BitConverter.GetBytes((uint)content.Length));
            frame.AddRange(content);
            return frame.ToArray();
        }

        /// <summary>
        /// A request frame as Connection.SendRequestPackage writes it.
        /// </summary>
        static byte[] Request(RequestType type, ushort id, byte[] payload)
        {
            var content = new List<byte>();
            content.AddRange(BitConverter.GetBytes((ushort)type));
            content.AddRange(BitConverter.GetBytes(id));
            content.AddRange(payload);
            return Frame(MessageType.RequestMessage, content.ToArray());
        }

        static List<Received> Cut(byte[] bytes)
        {
            var packages = new List<Received>();
            int position = 0;
            while (bytes != null && position < bytes.Length)
            {
                int length = (int)BitConverter.ToUInt32(bytes, position + 1);
                packages.Add(new Received { Type = (MessageType)bytes[position], Content = new ReadOnlySpan<byte>(bytes, position + 5, length).ToArray() });
                position += 5 + length;
            }
            return packages;
        }

        /// <summary>
        /// A frame cut out of what the server sent.
        /// </summary>
        class Received
        {
            public MessageType Type;
            public byte[] Content;
        }

        static AssetCollection Assets()
        {
            var assets = UnityEngine.ScriptableObject.CreateInstance<AssetCollection>();
            assets.Sprites = List<SpriteAssetList>();
            assets.TextSpriteSheets = List<TextSpriteAssetList>();
            assets.Models = List<ModelAssetList>();
            return assets;
        }

        static T List<T>() where T : UnityEngine.ISerializationCallbackReceiver, new()
        {
            var list = new T();
            typeof(T).GetField("Assets").SetValue(list, Activator.CreateInstance(typeof(T).GetField("Assets").FieldType));
            list.OnAfterDeserialize();
            return list;
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The runner as the console's server_start starts it: game/backend/runner.exe, run from game/backend.
        /// </summary>
        Process StartRunner(int port)
        {
            string backend = Path.GetFullPath(Path.Combine(_server.ModsFolder, "..", "backend"));
            var start = new ProcessStartInfo(Path.Combine(backend, "runner.exe"), "port=" + port + " folder=\"" + _folder + "\"")
            {
                WorkingDirectory = backend,
                UseShellExecute = false
            };
            return Process.Start(start);
        }

        static TcpClient Connect(int port)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    return new TcpClient("127.0.0.1", port);
                }
                catch (SocketException) when (watch.ElapsedMilliseconds < 10000)
                {
                    System.Threading.Thread.Sleep(50);
                }
            }
        }
    }
}
