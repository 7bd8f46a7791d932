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
using Utilities.Localization;
using Xunit;
using static Tests.StatePackets;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// [market-logistics] jobs: the market, commerce, balance and milestone panels opened by their controllers on a
    /// session, fed states as the backend sends them; what the client sends is kept at the backend stand-in.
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

            // A session as its start leaves it: the mod's game data, the game time, the spawned player of company 2.
            AssetCollection assets = AssetCollections.Empty();
            GameDataManifest manifest = GameDataManifest.Deserialize(File.ReadAllText(Path.Combine(GameFolder.DataPath, "..", "Mods", "base", "gamedata", "gamedata.json")));
            _session = Sessions.Initialize(new InputHandler(null), ScriptableObject.CreateInstance<GameAssetDB>(), assets, Prefabs.Collection());
            typeof(SessionManager).GetProperty("GameDB").SetValue(_session, GameDBCreator.CreateGameDB(assets, manifest));
            typeof(SessionManager).GetProperty("GameTimeManager").SetValue(_session, new GameTimeManager(_session.TimeManager, _session.StateSync));
            Fields.Get<Future<PlayerData>.Setter>(_session, "_playerDataSetter").Set(new PlayerData(Player, Company, null, 3f));
        }

        public void Dispose()
        {
            try
            {
                _session.OnTerminated();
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

        /// <summary>
        /// A state the client only checks for.
        /// </summary>
        static byte[] EmptyTable()
        {
            var builder = new FlatBuffers.FlatBufferBuilder(16);
            builder.StartObject(0);
            builder.Finish(builder.EndObject());
            return builder.SizedByteArray();
        }

        /// <summary>
        /// Frames until the statistics asked for are answered, for up to 5 s.
        /// </summary>
        void UntilAnswered(Func<bool> done)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.ElapsedMilliseconds < 5000, "no statistics within 5 s");
                System.Threading.Thread.Sleep(5);
                _session.RequestManager.DoUpdate();
            }
        }

        static (uint, ushort) Order(FlatBuffers.ByteBuffer content)
        {
            var order = SetMaterialOrderMessage.GetRootAsSetMaterialOrderMessage(content);
            return (order.ObjectID, order.MaterialID);
        }

        [Fact]
        public void MarketPanelListsTheBasicProductSegmentsAndShowsTheFirst()
        {
            // Day 10 of 60 s days.
            _session.StateSync.ReceiveStateSyncPacket(Record(1, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 10, 60f, 0f))));
            _session.GameDB.ProductTypes.Add(2, new ProductType { ID = 2, Name = "Kite", MarketTier = 0 });

            // The market button opens the panel with its controller.
            MarketPanel panel = Prefabs.Instantiate<MarketPanel>();
            new MarketPanelControl(panel, Company, _session);
            _session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(20, StateType.MarketSegmentStateType, Segment(MarketSegmentType.BasicProduct, 1, 40)),
                Record(20, StateType.MarketSegmentExpectationsStateType, Expectations(2500, 1, 300f, 1800f)),
                Record(21, StateType.MarketSegmentStateType, Segment(MarketSegmentType.BasicProduct, 2, 7)),
                Record(21, StateType.MarketSegmentExpectationsStateType, Expectations(900, 0, 0f, 0f)),
                // A module's segment is no product market.
                Record(22, StateType.MarketSegmentStateType, Segment(MarketSegmentType.Module, 1, 3)),
                Record(22, StateType.MarketSegmentExpectationsStateType, Expectations(10, 0, 0f, 0f))));

            // Sorted by tier, the discovery entry last.
            var list = Fields.Get<GUIList<MarketSelectionItem>>(panel, "_marketList");
            string phase = Localizer.Instance["G_Phase"];
            Assert.Equal(new[] { "Kite", "Toy Car", null }, Enumerable.Range(0, list.Count).Select(i => list[i].ProductType.Name));
            Assert.Equal(new[] { phase + " 1", phase + " 2" }, new[] { list[0], list[1] }.Select(item => Fields.Get<ItemTextComponent>(item, "_levelLabel").Text));

            var overview = Fields.Get<MarketPanel_MarketOverview>(panel, "_marketOverview");
            Fields.Get<GUISelection<MarketSelectionItem>>(panel, "_marketSelection").SetSelection(list[1]);
            Assert.Equal("Toy Car", Fields.Get<TMPro.TMP_Text>(overview, "_productFunctionName").text);
            Assert.Equal("40", Fields.Get<TMPro.TMP_Text>(overview, "_demand").text);
            Assert.Equal(2500.ToMonetaryString(), Fields.Get<TMPro.TMP_Text>(overview, "_expectedPrice").text);
            Assert.Equal(phase + " 2", Fields.Get<TMPro.TMP_Text>(overview, "_phaseLabel").text);
            // Phase started on day 5 and lasts 30 days.
            Assert.Equal("5 / 30 " + Localizer.Instance["G_Days"], Fields.Get<TMPro.TMP_Text>(overview, "_timeLabel").text);
        }
        [Fact]
        public void AMarketSegmentWhoseExpectationsComeInALaterPacketIsListedWhenThoseCome()
        {
            _session.StateSync.ReceiveStateSyncPacket(Record(1, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 10, 60f, 0f))));
            MarketPanel panel = Prefabs.Instantiate<MarketPanel>();
            new MarketPanelControl(panel, Company, _session);
            var list = Fields.Get<GUIList<MarketSelectionItem>>(panel, "_marketList");

            // The segment alone is not yet a market.
            _session.StateSync.ReceiveStateSyncPacket(Record(20, StateType.MarketSegmentStateType, Segment(MarketSegmentType.BasicProduct, 1, 40)));
            Assert.Equal(new string[] { null }, Enumerable.Range(0, list.Count).Select(i => list[i].ProductType?.Name));

            _session.StateSync.ReceiveStateSyncPacket(Record(20, StateType.MarketSegmentExpectationsStateType, Expectations(2500, 1, 300f, 1800f)));
            Assert.Equal(new[] { "Toy Car", null }, Enumerable.Range(0, list.Count).Select(i => list[i].ProductType?.Name));
        }
        [Fact]
        public void PalletOrderRaisedAndLoweredSendsItsMessages()
        {
            // What the main game's start sets up for the panels of objects.
            var inventoryStates = new InventoryStateManager();
            inventoryStates.Initialize(_session, -1, -1);
            typeof(SessionManager).GetProperty("InventoryStateManager").SetValue(_session, inventoryStates);
            var inventories = new InventoryInteractions(_session, new PlayerHandStateWatcher(_session.StateSync, _session.PlayerData).Hand);
            _session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(1, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 10, 60f, 0f))),
                Record(30, StateType.Inventory, Table(b => InventoryState.CreateInventoryState(b, InventoryState.CreateSlotsVector(b, new FlatBuffers.Offset<engineflats.InventorySlot>[0])))),
                Record(30, StateType.PalletStateType, EmptyTable())));

            CommercePanel panel = Prefabs.Instantiate<CommercePanel>();
            new CommercePanelControl(panel, 30, _session.StateSync, _session.MsgSender, _session.TimeManager, inventories, _session.GameDB, _session);

            // The pallet is a buy place with one stack of metal ordered; the market sells wood and metal.
            _session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(30, StateType.BuyPlaceStateType, Table(b => BuyPlaceState.CreateBuyPlaceState(b,
                    BuyPlaceState.CreateOrderedMaterialsVector(b, new[] { BuyOrderEntry.CreateBuyOrderEntry(b, 2) }), 0f, 2f))),
                Record(1, StateType.Market, Table(b =>
                {
                    MarketState.StartMaterialPricesVector(b, 2);
                    MaterialPrice.CreateMaterialPrice(b, 2, 80);
                    MaterialPrice.CreateMaterialPrice(b, 1, 30);
                    return MarketState.CreateMarketState(b, b.EndVector());
                }))));

            var cart = Fields.Get<MarketShoppingCartDisplay>(panel, "_shoppingCart");
            Assert.True(cart.gameObject.activeSelf);
            var rows = Fields.Get<GUIList<MarketShoppingRow>>(cart, "_materialList");
            Assert.Equal(new[] { "Metal", "Wood" }, Enumerable.Range(0, rows.Count).Select(i => Fields.Get<TMPro.TextMeshProUGUI>(rows[i], "_itemName").text));
            var metal = Fields.Get<QuantityWidget>(rows[0], "_quantityWidget");
            var wood = Fields.Get<QuantityWidget>(rows[1], "_quantityWidget");
            Assert.Equal(new[] { 1, 0 }, new[] { metal.Value, wood.Value });

            Fields.Get<UnityEngine.UI.Button>(wood, "_increaseButton").onClick.Invoke();
            Fields.Get<UnityEngine.UI.Button>(metal, "_decreaseButton").onClick.Invoke();

            Assert.Equal(new[] { (30u, (ushort)1) }, _server.Messages(MessageType.IncreaseMaterialOrderMessage).Select(Order));
            Assert.Equal(new[] { (30u, (ushort)2) }, _server.Messages(MessageType.DecreaseMaterialOrderMessage).Select(Order));
        }
        [Fact]
        public void BalanceWindowFillsItsChartsFromTheStatistics()
        {
            var branding = ScriptableObject.CreateInstance<BrandingAssetDB>();
            branding.BrandLogos = new Sprite[1];
            branding.BrandShapes = new Sprite[1];
            branding.BrandColors = new[] { Color.white };
            _session.AssetDB.BrandingAssets = branding;
            // Day 10; the player's company with its net worth.
            _session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(1, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 10, 60f, 0f))),
                Record(Company, StateType.Company, Table(b => CompanyState.CreateCompanyState(b, b.CreateString("Acme Toys")))),
                Record(Company, StateType.NetWorthStateType, Table(b => NetWorthState.CreateNetWorthState(b, 100000f)))));

            BalancePanel panel = Prefabs.Instantiate<BalancePanel>();
            new BalancePanelControl(_session, panel);
            var cashFlow = Fields.Get<LineChartContainer>(panel, "_cashFlowChart");
            var netWorth = Fields.Get<LineChartContainer>(panel, "_netWorthChart");
            var revenue = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(cashFlow, "_groups")[0].Data;
            var expenses = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(cashFlow, "_groups")[1].Data;
            var worth = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(netWorth, "_groups")[0].Data;

            UntilAnswered(() => revenue.Samples.Count > 0 && worth.Samples.Count > 0);

            // Cash flow over days -170 to 10, summed per week: weeks -24 to 2, nothing earned or spent yet.
            Assert.Equal(Enumerable.Range(-24, 27).Select(week => new UnityEngine.Vector2(week, 0)), revenue.Samples);
            Assert.Equal(revenue.Samples, expenses.Samples);
            // Net worth over the last 90 days; no company has a history yet.
            Assert.Equal(90, worth.Samples.Count);
            Assert.All(worth.Samples, sample => Assert.Equal(0f, sample.y));
        }
        [Fact]
        public void MilestoneStateWaitsForItsDefinitionsAndPastTheLastTheBarIsComplete()
        {
            // The first campaign level's milestones as shipped: two, the first a building.
            string file = Path.Combine(GameFolder.DataPath, "..", "Mods", "base", "campaign", "level01", "milestones.json");
            string firstProgress = "0/1 " + Localizer.Instance["LVL_Unit_Buildings"];
            MilestonesPanel panel = Prefabs.Instantiate<MilestonesPanel>();
            panel.gameObject.SetActive(false);
            new MilestonesPanelControl(_session, panel);
            var mainBar = Fields.Get<MilestoneMainBar>(panel, "_mainBar");
            var progressText = Fields.Get<TMPro.TMP_Text>(mainBar, "_mainBarProgressText");

            // The company's state before the definitions shows the bar but no progress yet.
            _session.StateSync.ReceiveStateSyncPacket(Record(Company, StateType.MilestoneStateType, Table(b => MilestoneState.CreateMilestoneState(b, 0, default, 0f))));
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(string.Empty, progressText.text);

            // The definitions bring the state that came before them.
            _session.StateSync.ReceiveStateSyncPacket(Record(1, StateType.MilestoneJsonStateType, Table(b => MilestoneJsonState.CreateMilestoneJsonState(b, b.CreateString(file)))));
            Assert.Equal(firstProgress, progressText.text);
            Assert.True(Fields.Get<GameObject>(panel, "_progressBar").activeSelf);

            // Another company's milestones are not the player's.
            _session.StateSync.ReceiveStateSyncPacket(Record(Company + 10, StateType.MilestoneStateType, Table(b => MilestoneState.CreateMilestoneState(b, 0, default, 99f))));
            Assert.Equal(firstProgress, progressText.text);

            // Past the last milestone the complete bar replaces the progress bar.
            _session.StateSync.ReceiveStateSyncPacket(Record(Company, StateType.MilestoneStateType, Table(b => MilestoneState.CreateMilestoneState(b, 2, default, 0f))));
            Assert.False(Fields.Get<GameObject>(panel, "_progressBar").activeSelf);
            Assert.True(Fields.Get<GameObject>(panel, "_completeBar").activeSelf);
        }
    }
}
