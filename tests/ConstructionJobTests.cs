using System.Linq;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using GalroLio.Utilities;
using TMPro;
using Xunit;
using static Tests.StatePackets;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Construction jobs in a freeplay session started as the player starts it, done with the player's lines:
    /// clicks by path, the mouse over the ground, keys; the recording server keeps what the client sends.
    /// </summary>
    [Collection("Engine")]
    public class ConstructionJobTests : PlayerRun
    {
        /// <summary>
        /// The game data's workbench: two tiles along x, four wood, 500.
        /// </summary>
        private const ushort Workbench = 100;
        private const ushort Shelf = 101;
        private const ushort Conveyor = 108;
        private const ushort Pallet = 106;
        private const ushort Wood = 1, Metal = 2;

        /// <summary>
        /// A new freeplay game from the main menu, its disclaimer dismissed, until the main game is on.
        /// </summary>
        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton", ">_singleBtn", ">_startNewGame");
            PlayerStart.RunUntil(() => _root.CurrentSession != null && _root.CurrentSession.GameState != null
                && _root.CurrentSession.GameState.CurrentState == _root.CurrentSession.GameState.MainGame);
            return _root.CurrentSession;
        }

        /// <summary>
        /// The world's player holding these amounts of materials, a slot of its inventory each.
        /// </summary>
        private void Hold(SessionManager session, params (ushort Material, ushort Amount)[] slots)
        {
            _game.World.SetState(session.Player.ID, StateType.Inventory, Table(b => engineflats.InventoryState.CreateInventoryState(b,
                engineflats.InventoryState.CreateSlotsVector(b, slots.Select(slot =>
                    engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Material, slot.Material, slot.Amount)).ToArray()))));
            _game.World.Publish(session.Player.ID, StateType.Inventory);
            PlayerStart.RunUntil(() => session.StateSync.TryGetStateOfObject(session.Player.ID, StateType.Inventory, out ByteBuffer inventory)
                && Enumerable.Range(0, slots.Length).All(i => engineflats.InventoryState.GetRootAsInventoryState(inventory).Slots(i)?.ContentMaterialAmount == slots[i].Amount));
        }

        private engineflats.BuildMessage LastBuild()
        {
            return engineflats.BuildMessage.GetRootAsBuildMessage(_server.Messages(MessageType.BuildMessage).Last());
        }

        [Fact]
        public void AWorkbenchPickedInTheConstructionPanelIsBuiltWhereThePointerIs()
        {
            SessionManager session = Playing();
            Hold(session, (Wood, 4));

            // In the first category, production, the search for its name leaves the workbench alone in the list.
            PlayerStart.Type(">_constructionButton", ">_toggleCategoriesPrefab(Clone)#1", ">_searchField", "Workbench", ">ConstructionPanel_Item_Prefab(Clone)", "@5.9,7.5");
            PlayerStart.RunUntil(() => _server.Requests(RequestType.CanBuildRequest).Count > 0);
            PlayerStart.Type("@5.9,7.5 click");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.BuildMessage).Count == 1);

            // The workbench's two tiles (5,7) and (6,7) are centred on the pointer.
            engineflats.BuildMessage built = LastBuild();
            Assert.Equal(Workbench, built.BuildableID);
            Assert.Equal((5, 7), (built.Position.Value.X, built.Position.Value.Y));
            Assert.Equal(0, built.Rotation);
            Assert.Contains("-" + 500.ToMonetaryString(), Object.FindObjectOfType<RisingTextInfo>().GetComponentInChildren<TMP_Text>().text);
        }

        [Fact]
        public void TheWorkbenchNeedsItsMaterialsAndARefusedTileIsNotBuiltOn()
        {
            SessionManager session = Playing();
            Hold(session, (Wood, 3));
            string[] pickWorkbench = { ">_toggleCategoriesPrefab(Clone)#1", ">_searchField", "Workbench", ">ConstructionPanel_Item_Prefab(Clone)" };

            // Without its four wood the workbench can't be picked: the pointer asks nothing.
            PlayerStart.Type(">_constructionButton");
            PlayerStart.Type(pickWorkbench);
            PlayerStart.Type("@5.9,7.5", "@5.9,8.5");
            Assert.Empty(_server.Requests(RequestType.CanBuildRequest));

            // Picked with four wood, one of which then goes: the world refuses the tile, so the click builds nothing and
            // the refusal's text rises over the hologram.
            Hold(session, (Wood, 4));
            PlayerStart.Type(pickWorkbench);
            Hold(session, (Wood, 3));
            PlayerStart.Type("@5.9,10.5");
            PlayerStart.RunUntil(() => Fields.Get<BuildableRequestResult>(session.BuilderHologram, "_currentRequestResult") == BuildableRequestResult.MaterialsMissing);
            PlayerStart.Type("@5.9,10.5 click");
            Assert.Empty(_server.Messages(MessageType.BuildMessage));
            Assert.Contains(Object.FindObjectsOfType<RisingTextInfo>(), rising => rising.GetComponentInChildren<TMP_Text>().text.Contains("msg_buildable_not_enough_materials".Localize()));

            // With its wood, a tile a shelf of the world takes is blocked: the click builds nothing.
            Built(session, Shelf, 6, 11, 0);
            Hold(session, (Wood, 4));
            PlayerStart.Type("@5.9,11.5");
            PlayerStart.RunUntil(() => Fields.Get<BuildableRequestResult>(session.BuilderHologram, "_currentRequestResult") == BuildableRequestResult.TileIsBlocked);
            PlayerStart.Type("@5.9,11.5 click");
            Assert.Empty(_server.Messages(MessageType.BuildMessage));
        }

        /// <summary>
        /// What the player's build of the buildable on the tile makes in the world, once its model is in the session.
        /// </summary>
        private uint Built(SessionManager session, ushort buildable, short x, short y, byte rotation)
        {
            uint built = _game.World.Build(session.Player.ID, x, y, rotation, buildable);
            PlayerStart.RunUntil(() => session.IDManager.DoesIDExist(built) && session.IDManager.GetObject(built).GetComponentInChildren<UnityEngine.BoxCollider>() != null);
            return built;
        }

        [Fact]
        public void AConstructPickedInMoveModeIsMovedAndOnePickedInDemolishModeDeconstructed()
        {
            SessionManager session = Playing();
            uint bench = Built(session, Workbench, 4, 5, 1);
            uint shelf = Built(session, Shelf, 9, 9, 0);

            // Move: pick the bench, carry it to the pointer (turned, its centre is half a tile along y), put it down;
            // over the shelf's tile the world refuses it, and the click there moves nothing.
            System.Func<BuildableRequestResult> result = () => Fields.Get<BuildableRequestResult>(session.MoveConstructHologram, "_currentRequestResult");
            PlayerStart.Type(">_constructionButton", ">_toggleMove", "@4.5,5.5 click", "@9.5,10.1");
            PlayerStart.RunUntil(() => result() == BuildableRequestResult.TileIsBlocked);
            PlayerStart.Type("@9.5,10.1 click", "@8.5,3.1");
            PlayerStart.RunUntil(() => result() == BuildableRequestResult.Success);
            PlayerStart.Type("@8.5,3.1 click");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.MoveEntityMessage).Count == 1);
            var moved = engineflats.EntityTransformFlat.GetRootAsEntityTransformFlat(_server.Messages(MessageType.MoveEntityMessage)[0]);
            Assert.Equal(bench, moved.EntityID);
            Assert.Equal((8, 2), (moved.Position.Value.X, moved.Position.Value.Y));
            Assert.Equal(1, moved.Rotation);

            // Demolish (a second click on the mode's own toggle changes nothing): a click on the shelf starts its
            // deconstruction.
            PlayerStart.Type(">_toggleDemolish", ">_toggleDemolish", "@9.5,9.5 click");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.StartDeconstructionMessage).Count == 1);
            Assert.Equal(shelf, engineflats.StartDeconstructionMessage.GetRootAsStartDeconstructionMessage(_server.Messages(MessageType.StartDeconstructionMessage)[0]).ConstructID);
        }

        [Fact]
        public void AConveyorIsStartedWhereThePointerClicksAndExtendedToTheNextClick()
        {
            SessionManager session = Playing();
            Hold(session, (Metal, 3), (Wood, 2));

            // The fourth category, logistics: its first item, the logistics station, shows its reach around the
            // hologram.
            PlayerStart.Type(">_constructionButton", ">_toggleCategoriesPrefab(Clone)#4", ">ConstructionPanel_Item_Prefab(Clone)#1");
            Assert.True(Fields.Get<UnityEngine.MeshRenderer>(session.BuilderHologram, "_logisticsRangeIndicator").sharedMaterial.HasProperty("_range"));

            // The conveyor is its second item. Over a shelf's tile the server refuses a belt, so the click starts none;
            // over a tile the server lets a belt start on, a click starts one there.
            Built(session, Shelf, 2, 4, 0);
            PlayerStart.Type(">ConstructionPanel_Item_Prefab(Clone)#2", "@2.5,4.5");
            PlayerStart.RunUntil(() => session.ConveyorHologram.Blocked);
            PlayerStart.Type("@2.5,4.5 click", "@3.5,4.5");
            PlayerStart.RunUntil(() => !session.ConveyorHologram.Blocked);
            PlayerStart.Type("@3.5,4.5 click");
            PlayerStart.RunUntil(() => _server.Requests(RequestType.StartConveyorBeltRequest).Count == 1 && !Fields.Get<bool>(session.ConveyorHologram, "_waitingForNewConveyor"));
            var start = engineflats.Position.GetRootAsPosition(_server.Requests(RequestType.StartConveyorBeltRequest)[0]);
            Assert.Equal((3, 4), (start.Coordinate.Value.X, start.Coordinate.Value.Y));

            // Towards the pointer along +x the server allows all five tiles; the click adds them to the new belt.
            PlayerStart.Type("@8.5,4.5");
            PlayerStart.RunUntil(() => session.ConveyorHologram.CurrentTargetPosition == new Coordinate2(8, 4));
            PlayerStart.Type("@8.5,4.5 click");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.AddConveyorBeltSegmentsMessage).Count == 1);
            var added = engineflats.ConveyorSegments.GetRootAsConveyorSegments(_server.Messages(MessageType.AddConveyorBeltSegmentsMessage)[0]);
            Assert.NotEqual(0u, added.ConveyorID);
            Assert.Equal(0, added.Direction);
            Assert.Equal(5, added.Distance);
            // The world's belt shows its six pieces; it took one metal and cost the conveyor's price once.
            PlayerStart.RunUntil(() => Object.FindObjectsOfType<ConveyorSegment>().Length == 6);
            Assert.Equal(100000 - 20, engineflats.AccountState.GetRootAsAccountState(session.StateSync.GetStateOfObject(session.Player.CompanyID, StateType.Account)).Balance);
            Assert.Equal(2, engineflats.InventoryState.GetRootAsInventoryState(session.StateSync.GetStateOfObject(session.Player.ID, StateType.Inventory)).Slots(0).Value.ContentMaterialAmount);

            // The line turned from +y (three tiles allowed) back over the belt: a click before the answer lays nothing.
            PlayerStart.Type("@8.5,7.5");
            PlayerStart.RunUntil(() => session.ConveyorHologram.CurrentTargetPosition == new Coordinate2(8, 7));
            PlayerStart.Type("@5.5,4.5 click", "@8.5,7.5");
            PlayerStart.RunUntil(() => session.ConveyorHologram.CurrentTargetPosition == new Coordinate2(8, 7));
            Assert.Single(_server.Messages(MessageType.AddConveyorBeltSegmentsMessage));
            // A pallet built on (8, 6) after the answer: the click's three segments stop before it.
            Built(session, Pallet, 8, 6, 0);
            PlayerStart.Type("@8.5,7.5 click");
            PlayerStart.RunUntil(() => Object.FindObjectsOfType<ConveyorSegment>().Length != 6);
            Assert.Equal(7, Object.FindObjectsOfType<ConveyorSegment>().Length);
            // The belt covers its tiles: a pallet pointed at one is blocked.
            PlayerStart.Type(">_toggleCategoriesPrefab(Clone)#2", ">_searchField", "Pallet", ">ConstructionPanel_Item_Prefab(Clone)", "@5.5,4.5");
            PlayerStart.RunUntil(() => Fields.Get<BuildableRequestResult>(session.BuilderHologram, "_currentRequestResult") == BuildableRequestResult.TileIsBlocked);
        }
    }
}
