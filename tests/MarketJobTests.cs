using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using engineflats;
using GalroLio;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// [market-logistics] jobs: the market, commerce, employee, logistics, balance and milestone panels opened by their
    /// controllers on a session, fed states as the backend sends them; what the client sends is kept at the backend
    /// stand-in.
    /// </summary>
    [Collection("Engine")]
    public class MarketJobTests : IDisposable
    {
        const uint Company = 2;
        const uint Player = 3;

        readonly string _folder = Path.Combine(Path.GetTempPath(), "market-jobs-" + Guid.NewGuid().ToString("N"));
        readonly RecordingServer _server;
        readonly SessionManager _session;

        public MarketJobTests()
        {
            EngineHost.Reset();
            Backend.Register(_folder);
            _server = new RecordingServer(Backend.Server);
            Backend.Server = _server;
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD });

            // A session as its start leaves it: the mod's game data, the game time, the spawned player of company 2.
            AssetCollection assets = AssetCollections.Empty();
            GameDataManifest manifest = GameDataManifest.Deserialize(File.ReadAllText(Path.Combine(GameFolder.DataPath, "..", "Mods", "base", "gamedata", "gamedata.json")));
            _session = Sessions.Initialize(new InputHandler(null), ScriptableObject.CreateInstance<GameAssetDB>(), assets, ScriptableObject.CreateInstance<GUIElementsCollection>());
            typeof(SessionManager).GetProperty("GameDB").SetValue(_session, GameDBCreator.CreateGameDB(assets, manifest));
            typeof(SessionManager).GetProperty("GameTimeManager").SetValue(_session, new GameTimeManager(_session.TimeManager, _session.StateSync));
            Fields.Get<Future<PlayerData>.Setter>(_session, "_playerDataSetter").Set(new PlayerData(Player, Company, null, 3f));
        }

        public void Dispose()
        {
            try
            {
                _session.Connection.Disconnect();
                _session.OnTerminated();
                DLLInterface.CloseBackend();
            }
            finally
            {
                EngineHost.Reset();
                Directory.Delete(_folder, true);
            }
        }

        static byte[] Segment(MarketSegmentType type, uint productType, ushort demand)
        {
            return Table(b => MarketSegmentState.CreateMarketSegmentState(b, type, productType, demand, 1000));
        }

        static byte[] Expectations(ushort price, byte phase, float phaseStart, float phaseDuration)
        {
            return Table(b => MarketSegmentExpectationsState.CreateMarketSegmentExpectationsState(b, price, default, default, phase, phaseStart, phaseDuration,
                MarketSegmentExpectationsTendencies.RisesMuch));
        }

        [Fact]
        public void MarketPanelListsTheBasicProductSegmentsAndShowsTheFirst()
        {
            // Day 10 of 60 s days.
            _session.StateSync.ReceiveStateSyncPacket(Record(1, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 10, 60f, 0f))));
            _session.GameDB.ProductTypes.Add(2, new ProductType { ID = 2, Name = "Kite", MarketTier = 0 });

            // The market button opens the panel with its controller.
            MarketPanel prefab = Prefabs.Build<MarketPanel>();
            // The market entry's prefab draws its lines to the left and right neighbours.
            var entry = Fields.Get<MarketSelectionItem>(prefab, "_marketItemPrefab");
            Fields.Set(entry, "_connectionLines", new[] { new GameObject("left"), new GameObject("right") });
            MarketPanel panel = Object.Instantiate(prefab);
            new MarketPanelControl(panel, Company, _session);
            _session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(20, StateType.MarketSegmentStateType, Segment(MarketSegmentType.BasicProduct, 1, 40)),
                Record(20, StateType.MarketSegmentExpectationsStateType, Expectations(2500, 1, 300f, 1800f)),
                Record(21, StateType.MarketSegmentStateType, Segment(MarketSegmentType.BasicProduct, 2, 7)),
                Record(21, StateType.MarketSegmentExpectationsStateType, Expectations(900, 0, 0f, 0f))));

            // Sorted by tier, the discovery entry last.
            var list = Fields.Get<GUIList<MarketSelectionItem>>(panel, "_marketList");
            Assert.Equal(new[] { "Kite", "Toy Car", null }, Enumerable.Range(0, list.Count).Select(i => list[i].ProductType.Name));
            Assert.Equal(new[] { "G_Phase 1", "G_Phase 2" }, new[] { list[0], list[1] }.Select(item => Fields.Get<ItemTextComponent>(item, "_levelLabel").Text));

            var overview = Fields.Get<MarketPanel_MarketOverview>(panel, "_marketOverview");
            Fields.Get<GUISelection<MarketSelectionItem>>(panel, "_marketSelection").SetSelection(list[1]);
            Assert.Equal("Toy Car", Fields.Get<TMPro.TMP_Text>(overview, "_productFunctionName").text);
            Assert.Equal("40", Fields.Get<TMPro.TMP_Text>(overview, "_demand").text);
            Assert.Equal(2500.ToMonetaryString(), Fields.Get<TMPro.TMP_Text>(overview, "_expectedPrice").text);
            Assert.Equal("G_Phase 2", Fields.Get<TMPro.TMP_Text>(overview, "_phaseLabel").text);
            // Phase started on day 5 and lasts 30 days.
            Assert.Equal("5 / 30 G_Days", Fields.Get<TMPro.TMP_Text>(overview, "_timeLabel").text);
        }
    }
}
