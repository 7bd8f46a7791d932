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
            LocalConnection connection = StartLocal();

            connection.LocalConnect("player one");
            RunFramesUntil(connection, () => _received.Count > 0);
            connection.Disconnect();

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
        /// The backend started as GameRoot starts it for a freeplay game, and a connection whose packages are kept.
        /// </summary>
        LocalConnection StartLocal()
        {
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD });
            var connection = new LocalConnection();
            connection.OnPackagesArrived += packages => _received.AddRange(packages);
            return connection;
        }

        internal static void RunFramesUntil(Connection connection, Func<bool> done)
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
