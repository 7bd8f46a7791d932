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
            // Days of ten minutes, a delivery a day.
            ChangeGameData(data => data["TuningValues"]["SecondsPerDay"] = 600);
            _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(_root);
            uint pallet = _game.World.Build(session.Player.ID, 1, 1, 0, Pallet);
            PlayerStart.RunUntil(() => session.IDManager.DoesIDExist(pallet) && session.InteractableTilesManager.GetInteractableTiles(pallet) != null);

            // A buying pallet: its shopping cart has a row for each material of the market.
            PlayerStart.Type("@1.5,1.5 click");
            var cart = Fields.Get<MarketShoppingCartDisplay>(Object.FindObjectOfType<CommercePanel>(), "_shoppingCart");
            Assert.True(cart.gameObject.activeSelf);
            // The next delivery counts down in minutes and seconds.
            Assert.Matches("^(09:[0-5][0-9]|10:00)$", Fields.Get<TMPro.TextMeshProUGUI>(cart, "_deliveryTime").text);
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
        public void TheBalanceWindowShowsThePaymentsAndTheNetWorthTheWorldKeepsPerDayAndFollowsTheDays()
        {
            // Days of two seconds.
            ChangeGameData(data => data["TuningValues"]["SecondsPerDay"] = 2);
            _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(_root);
            // A pallet built for 150, and a stack of wood ordered there for 40.
            WorldObjectJobTests.Place(_server, session, 2, "Pallet", "2.5,2.5");
            uint pallet = session.StateSync.GetStatesOfType(StateType.PalletStateType).States.Keys.Single();
            WorldObjectJobTests.Clicked(session, pallet);
            PlayerStart.Type(">_rowPrefab(Clone)/_quantityWidget/_increaseButton#3", "<Escape>");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, pallet, 0).ContentMaterialAmount == 20);

            // The window's date moves on with the world's days.
            PlayerStart.Type(">ButtonOpenBalanceWindow");
            BalancePanel panel = Object.FindObjectOfType<BalancePanel>();
            var date = Fields.Get<TMPro.TMP_Text>(Fields.Get<BalanceInfoHeader>(panel, "_infoHeader"), "_date");
            string today = date.text;
            PlayerStart.RunUntil(() => date.text != today);

            // This month's tables: the net worth's parts, and what the materials cost, all the costs and the profit.
            var netWorth = Fields.Get<BalanceQuarterNetworthWidget>(panel, "_netWorthCurrent");
            Assert.Equal((99810.ToMonetaryString(), 40.ToMonetaryString(), 150.ToMonetaryString(), 100000.ToMonetaryString()),
                (Fields.Get<TMPro.TMP_Text>(netWorth, "_accountBalance").text, Fields.Get<TMPro.TMP_Text>(netWorth, "_materialStorage").text,
                Fields.Get<TMPro.TMP_Text>(netWorth, "_equipment").text, Fields.Get<TMPro.TMP_Text>(netWorth, "_netWorth").text));
            var cashFlow = Fields.Get<BalanceQuarterCashflowWidget>(panel, "_cashFlowCurrent");
            Assert.Equal(((-40).ToMonetaryString(), (-190).ToMonetaryString(), (-190).ToMonetaryString()), (Fields.Get<TMPro.TMP_Text>(cashFlow, "_materialPurchases").text,
                Fields.Get<TMPro.TMP_Text>(cashFlow, "_totalCosts").text, Fields.Get<TMPro.TMP_Text>(cashFlow, "_profit").text));
            // The charts: the weeks' expenses are both payments; the net worth since the company's first day is 100 000,
            // before it nothing.
            var expenses = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(Fields.Get<LineChartContainer>(panel, "_cashFlowChart"), "_groups")[1].Data;
            var worth = Fields.Get<System.Collections.Generic.List<LineChartContainer.ChartGroup>>(Fields.Get<LineChartContainer>(panel, "_netWorthChart"), "_groups")[0].Data;
            PlayerStart.RunUntil(() => expenses.Samples.Sum(sample => sample.y) == -190 && worth.Samples.Count == 90);
            Assert.Equal((0f, 100000f), (worth.Samples[0].y, worth.Samples[89].y));
            // Its horizontal scale runs over the days.
            var days = Fields.Get<System.Collections.Generic.List<LineChartScale>>(Fields.Get<LineChartContainer>(panel, "_netWorthChart"), "_scales")[0];
            Assert.Equal(("Day " + worth.Samples[0].x, "Day " + worth.Samples[89].x), (Fields.Get<TMPro.TMP_Text>(days, "_minText").text, Fields.Get<TMPro.TMP_Text>(days, "_maxText").text));
        }
    }
}
