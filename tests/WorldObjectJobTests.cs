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
    /// [world-objects]: jobs on the objects of the stand-in server's world, from the start of a local freeplay session;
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

        private static GameObject Clicked(SessionManager session, uint entity)
        {
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(entity) != null);
            GameObject clicked = session.IDManager.GetObject(entity);
            Vector3 centre = clicked.GetComponentInChildren<Collider>().bounds.center;
            PlayerStart.Type(string.Format(System.Globalization.CultureInfo.InvariantCulture, "@{0},{1} click", centre.x, centre.z));
            return clicked;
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
            // The plot's building 1 and its sign, as the world makes them from the plot's data.
            uint sign = session.StateSync.GetStatesOfType(StateType.BuildingForSalePointStateType).States.Keys.Single();
            uint building = engineflats.PartOfBuildingState.GetRootAsPartOfBuildingState(session.StateSync.GetStateOfObject(sign, StateType.PartOfBuildingStateType)).BuildingID;

            GameObject clicked = Clicked(session, sign);
            var panel = session.WindowManager.GetInteractionWindow(clicked.transform).GetComponentInChildren<BuildingForSalePanel>();
            Assert.Equal(20000.ToMonetaryString(), Fields.Get<TMP_Text>(panel, "_priceLabel").text);
            PlayerStart.Click(Fields.Get<GUIButton>(panel, "_buyButton"));

            PlayerStart.RunUntil(() => engineflats.BuildingState.GetRootAsBuildingState(session.StateSync.GetStateOfObject(building, StateType.BuildingStateType)).Unlocked);
            Assert.Equal(100000 - 20000, engineflats.AccountState.GetRootAsAccountState(session.StateSync.GetStateOfObject(session.Player.CompanyID, StateType.Account)).Balance);
            PlayerStart.RunUntil(() => !session.StateSync.HasObjectState(sign, StateType.BuildingForSalePointStateType));
            // The notification list shows the purchase.
            var notifications = Fields.Get<GUIList<GUIButton>>(Object.FindObjectOfType<NotificationPanel>(), "_notifications");
            Assert.Equal(1, notifications.Count);
        }
    }
}
