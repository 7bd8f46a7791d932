using System.Linq;
using BackendStandIn;
using GalroLio;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// Jobs on the objects of the stand-in server's world, from the start of a local freeplay session;
    /// the objects are what the player's builds and the world's plot make.
    /// </summary>
    [Collection("Engine")]
    public class WorldObjectJobTests : PlayerRun
    {
        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            return PlayerStart.ToMainGame(_root);
        }

        internal static GameObject Clicked(SessionManager session, uint entity)
        {
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(entity) != null);
            GameObject clicked = session.IDManager.GetObject(entity);
            Vector3 centre = clicked.GetComponentInChildren<Collider>().bounds.center;
            // The mouse over it first, as a hand moves it there: a window just closed hands the hover back a frame later.
            string over = string.Format(System.Globalization.CultureInfo.InvariantCulture, "@{0},{1}", centre.x, centre.z);
            PlayerStart.Type(over, over + " click");
            return clicked;
        }

        /// <summary>
        /// The buildable of the category, found by its name in the construction panel, placed with a click on each
        /// point once the server has answered whether it can be built there.
        /// </summary>
        internal static void Place(RecordingServer server, SessionManager session, int category, string name, params string[] points)
        {
            PlayerStart.Type(">_constructionButton", ">_toggleCategoriesPrefab(Clone)#" + category, ">_searchField", name, ">ConstructionPanel_Item_Prefab(Clone)");
            foreach (string point in points)
            {
                int constructs = session.StateSync.GetStatesOfType(StateType.ConstructState).States.Count;
                int asked = server.Requests(GalroLio.Backend.RequestType.CanBuildRequest).Count;
                PlayerStart.Type("@" + point);
                PlayerStart.RunUntil(() => server.Requests(GalroLio.Backend.RequestType.CanBuildRequest).Count > asked);
                PlayerStart.Type("@" + point + " click");
                PlayerStart.RunUntil(() => session.StateSync.GetStatesOfType(StateType.ConstructState).States.Count == constructs + 1);
            }
            PlayerStart.Type(">_constructionButton");
        }

        internal static engineflats.InventorySlot Slot(SessionManager session, uint entity, int index)
        {
            return engineflats.InventoryState.GetRootAsInventoryState(session.StateSync.GetStateOfObject(entity, StateType.Inventory)).Slots(index).Value;
        }

        /// <summary>
        /// A pallet placed from the construction panel on (2, 2), a stack of wood and one of metal ordered there (the
        /// third and first of the panel's materials by name), both carried to the inventory bar and a workbench built
        /// with the wood: the world's pallet and workbench.
        /// </summary>
        internal static (uint Pallet, uint Workbench) PalletAndWorkbench(RecordingServer server, SessionManager session)
        {
            Place(server, session, 2, "Pallet", "2.5,2.5");
            uint pallet = session.StateSync.GetStatesOfType(StateType.PalletStateType).States.Keys.Single();
            Clicked(session, pallet);
            PlayerStart.Type(">_rowPrefab(Clone)/_quantityWidget/_increaseButton#3", ">_rowPrefab(Clone)/_quantityWidget/_increaseButton#1");
            PlayerStart.RunUntil(() => Slot(session, pallet, 1).ContentMaterialAmount == 20);
            PlayerStart.Type(">CommercePanel(Clone)/_inventory/InventorySlot(Clone)#1");
            PlayerStart.RunUntil(() => Slot(session, pallet, 0).ContentMaterialAmount == 0);
            PlayerStart.Type(">InventoryPanel(Clone)/_inventoryBag/InventorySlot(Clone)#1");
            PlayerStart.RunUntil(() => Slot(session, session.Player.ID, 0).ContentMaterialAmount == 20);
            PlayerStart.Type(">CommercePanel(Clone)/_inventory/InventorySlot(Clone)#2");
            PlayerStart.RunUntil(() => Slot(session, pallet, 1).ContentMaterialAmount == 0);
            PlayerStart.Type(">InventoryPanel(Clone)/_inventoryBag/InventorySlot(Clone)#2");
            PlayerStart.RunUntil(() => Slot(session, session.Player.ID, 1).ContentMaterialAmount == 20);
            Place(server, session, 1, "Workbench", "5.9,7.5");
            return (pallet, session.StateSync.GetStatesOfType(StateType.Crafter).States.Keys.Single());
        }

        [Fact]
        public void WoodOrderedAtAPalletBuiltFromThePanelIsPaidTakenAndBuildsAWorkbench()
        {
            SessionManager session = Playing();
            // The pallet needs no materials, only its price; a stack of wood and one of metal come at once, for their
            // market prices; the workbench takes four of the wood.
            PalletAndWorkbench(_server, session);
            Assert.Equal(16, Slot(session, session.Player.ID, 0).ContentMaterialAmount);
            PlayerStart.RunUntil(() => engineflats.AccountState.GetRootAsAccountState(session.StateSync.GetStateOfObject(session.Player.CompanyID, StateType.Account)).Balance == 100000 - 150 - 40 - 60 - 500);
        }

        [Fact]
        public void AWorkbenchClickedOpensItsCraftingWindowWithItsModules()
        {
            SessionManager session = Playing();
            uint bench = _game.World.Build(session.Player.ID, 4, 5, 0, 100);

            GameObject clicked = Clicked(session, bench);
            PlayerStart.RunUntil(() => session.WindowManager.GetInteractionWindow(clicked.transform) != null);
            InteractionWindow window = session.WindowManager.GetInteractionWindow(clicked.transform);
            var title = (TMP_Text)typeof(GUIWindow).GetField("_title", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
            Assert.Equal("Crafting", title.text);
            Assert.Equal(2, Fields.Get<GUIList<CrafterModuleListItem>>(window.GetComponentInChildren<CrafterPanel>(), "_crafterModuleList").Count);
        }

        [Fact]
        public void TheMarketWindowShowsTheToyCarsMarketFromTheWorld()
        {
            Playing();
            PlayerStart.Type(">ButtonOpenMarketWindow");
            var overview = Object.FindObjectOfType<MarketPanel_MarketOverview>();
            Assert.Equal("Toy Car", Fields.Get<TMP_Text>(overview, "_productFunctionName").text);
            Assert.Equal((120.ToMonetaryString(), "40"), (Fields.Get<TMP_Text>(overview, "_expectedPrice").text, Fields.Get<TMP_Text>(overview, "_demand").text));
            // The company has no product of it: no product overview, with its graphs.
            Assert.Null(Object.FindObjectOfType<MarketPanel_ProductOverview>());
        }

        [Fact]
        public void TheTrashCansPanelEmptiesItsContents()
        {
            SessionManager session = Playing();
            const ushort TrashCan = 105;
            uint can = _game.World.Build(session.Player.ID, 1, 1, 0, TrashCan);
            // What the player threw in: five wood.
            _game.World.SetState(can, StateType.Inventory, Table(b => engineflats.InventoryState.CreateInventoryState(b,
                engineflats.InventoryState.CreateSlotsVector(b, new[] { engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Material, 1, 5) }))));
            _game.World.Publish(can, StateType.Inventory);
            PlayerStart.RunUntil(() => session.StateSync.TryGetStateOfObject(can, StateType.Inventory, out var inventory)
                && engineflats.InventoryState.GetRootAsInventoryState(inventory).Slots(0).Value.ContentMaterialAmount == 5);

            GameObject clicked = Clicked(session, can);
            var panel = session.WindowManager.GetInteractionWindow(clicked.transform).GetComponentInChildren<TrashCanPanel>();
            TMP_Text amount = Fields.Get<TextMeshProUGUI>(Fields.Get<InventoryBag>(panel, "_inventoryBag").First(), "_amountText");
            Assert.Equal("5", amount.text);
            PlayerStart.Click(Fields.Get<GUIButton>(panel, "_removeTrashButton"));
            PlayerStart.RunUntil(() => amount.text == string.Empty);
        }

        [Fact]
        public void TheBuildingForSaleIsBoughtAtItsSignForItsPriceAndTheCompanyIsTold()
        {
            SessionManager session = Playing();
            // The sign of the plot's building 1, as the world makes them from the plot's data.
            uint sign = session.StateSync.GetStatesOfType(StateType.BuildingForSalePointStateType).States.Keys.Single();

            GameObject clicked = Clicked(session, sign);
            var panel = session.WindowManager.GetInteractionWindow(clicked.transform).GetComponentInChildren<BuildingForSalePanel>();
            Assert.Equal(20000.ToMonetaryString(), Fields.Get<TMP_Text>(panel, "_priceLabel").text);
            PlayerStart.Click(Fields.Get<GUIButton>(panel, "_buyButton"));

            // The plot shows its building unlocked.
            PlayerStart.RunUntil(() => session.Plots.PlotRepresentation.Value.GetFacility(1).IsUnlocked);
            Assert.Equal(100000 - 20000, engineflats.AccountState.GetRootAsAccountState(session.StateSync.GetStateOfObject(session.Player.CompanyID, StateType.Account)).Balance);
            PlayerStart.RunUntil(() => !session.StateSync.HasObjectState(sign, StateType.BuildingForSalePointStateType));
            // The notification list shows the purchase.
            var notifications = Fields.Get<GUIList<GUIButton>>(Object.FindObjectOfType<NotificationPanel>(), "_notifications");
            Assert.Equal(1, notifications.Count);

            // A walk onto its area puts the player in it, and the plot shows its inside; a walk out closes it again.
            FacilityRepresentation facility = session.Plots.PlotRepresentation.Value.GetFacility(1);
            System.Func<bool> inside = () => Fields.Get<GameObject>(facility, "_shownWhenOpen").activeSelf && !Fields.Get<GameObject>(facility, "_shownWhenClosed").activeSelf;
            PlayerStart.Type("@-2.5,0.5 click");
            PlayerStart.RunUntil(inside);
            PlayerStart.Type("@3.5,3.5 click");
            PlayerStart.RunUntil(() => !inside());
        }
    }
}
