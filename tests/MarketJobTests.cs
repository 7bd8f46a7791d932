using System.Linq;
using System.Text.Json.Nodes;
using BackendStandIn;
using engineflats;
using GalroLio;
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
    /// The commerce and balance panels in a session started as the player starts it, opened and used with the player's
    /// lines, on the stand-in server's world; what the client sends is kept by the recording server.
    /// </summary>
    [Collection("Engine")]
    public class MarketJobTests : PlayerRun
    {
        const ushort Pallet = 106;
        const ushort Wood = 1, Metal = 2;

        static (uint, ushort) Order(FlatBuffers.ByteBuffer content)
        {
            var order = SetMaterialOrderMessage.GetRootAsSetMaterialOrderMessage(content);
            return (order.ObjectID, order.MaterialID);
        }

        [Fact]
        public void APalletsOrderRaisedAndLoweredInItsPanelIsTheWorldsOrder()
        {
            _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(_root);
            uint pallet = _game.World.Build(session.Player.ID, 1, 1, 0, Pallet);
            PlayerStart.RunUntil(() => session.IDManager.DoesIDExist(pallet) && session.InteractableTilesManager.GetInteractableTiles(pallet) != null);

            // A buying pallet: its shopping cart has a row for each material of the market.
            PlayerStart.Type("@1.5,1.5 click");
            var cart = Fields.Get<MarketShoppingCartDisplay>(Object.FindObjectOfType<CommercePanel>(), "_shoppingCart");
            Assert.True(cart.gameObject.activeSelf);
            var rows = Fields.Get<GUIList<MarketShoppingRow>>(cart, "_materialList");
            string[] names = Enumerable.Range(0, rows.Count).Select(i => Fields.Get<TMPro.TextMeshProUGUI>(rows[i], "_itemName").text).ToArray();
            Assert.Contains("Wood", names);
            Assert.Contains("Metal", names);
            QuantityWidget wood = Fields.Get<QuantityWidget>(rows[System.Array.IndexOf(names, "Wood")], "_quantityWidget");
            QuantityWidget metal = Fields.Get<QuantityWidget>(rows[System.Array.IndexOf(names, "Metal")], "_quantityWidget");

            // Two stacks of wood and one of metal ordered, then one wood less.
            PlayerStart.Click(Fields.Get<UnityEngine.UI.Button>(wood, "_increaseButton"));
            PlayerStart.Click(Fields.Get<UnityEngine.UI.Button>(wood, "_increaseButton"));
            PlayerStart.Click(Fields.Get<UnityEngine.UI.Button>(metal, "_increaseButton"));
            PlayerStart.RunUntil(() => (wood.Value, metal.Value) == (2, 1));
            PlayerStart.Click(Fields.Get<UnityEngine.UI.Button>(wood, "_decreaseButton"));
            PlayerStart.RunUntil(() => wood.Value == 1);

            Assert.Equal(new[] { (pallet, Wood), (pallet, Wood), (pallet, Metal) }, _server.Messages(MessageType.IncreaseMaterialOrderMessage).Select(Order));
            Assert.Equal(new[] { (pallet, Wood) }, _server.Messages(MessageType.DecreaseMaterialOrderMessage).Select(Order));

            // Its tab switches it to selling, the selling pallet's tab back to buying.
            PlayerStart.Type(">_buyTabs/SellTab");
            PlayerStart.RunUntil(() => !cart.gameObject.activeSelf);
            PlayerStart.Type(">_sellTabs/BuyTab");
            PlayerStart.RunUntil(() => cart.gameObject.activeSelf);
            Assert.Equal(2, _server.Requests(RequestType.SwitchPalletModeRequest).Count);
        }

        [Fact]
        public void TheBalanceWindowFillsItsChartsFromTheStatistics()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.ToMainGame(_root);
            // Day 10.
            _game.World.SetState(World.GlobalObject, StateType.GameTime, Table(b => GameTimeState.CreateGameTimeState(b, 10, 60f, 0f)));
            _game.World.Publish(World.GlobalObject, StateType.GameTime);
            PlayerStart.RunUntil(() => _root.CurrentSession.StateSync.TryGetStateOfObject(World.GlobalObject, StateType.GameTime, out var time)
                && GameTimeState.GetRootAsGameTimeState(time).Day == 10);

            PlayerStart.Type(">ButtonOpenBalanceWindow");
            BalancePanel panel = Object.FindObjectOfType<BalancePanel>();
            Assert.Equal("Acme Toys", Fields.Get<TMPro.TMP_Text>(Fields.Get<BalanceInfoHeader>(panel, "_infoHeader"), "_companyName").text);
            var cashFlow = Fields.Get<LineChartContainer>(panel, "_cashFlowChart");
            var netWorth = Fields.Get<LineChartContainer>(panel, "_netWorthChart");
            var revenue = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(cashFlow, "_groups")[0].Data;
            var expenses = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(cashFlow, "_groups")[1].Data;
            var worth = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(netWorth, "_groups")[0].Data;
            PlayerStart.RunUntil(() => revenue.Samples.Count > 0 && worth.Samples.Count > 0);

            // Cash flow over days -170 to 10, summed per week: weeks -24 to 2, nothing earned or spent yet.
            Assert.Equal(Enumerable.Range(-24, 27).Select(week => new UnityEngine.Vector2(week, 0)), revenue.Samples);
            Assert.Equal(revenue.Samples, expenses.Samples);
            // Net worth over the last 90 days; no company has a history yet.
            Assert.Equal(90, worth.Samples.Count);
            Assert.All(worth.Samples, sample => Assert.Equal(0f, sample.y));
        }
    }
}
