using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using engineflats;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// Jobs that need the main game: a local session started from the main menu until
    /// MainGameState runs, its panels opened as the main game opens them, fed states as the backend sends them;
    /// what the client sends is kept by a RecordingServer.
    /// </summary>
    [Collection("Engine")]
    public class LogisticsJobTests : PlayerRun
    {
        /// <summary>
        /// The logistics state of an object with one slot of wood, its reservation slot 0.
        /// </summary>
        static byte[] Logistics(ReservationFlags reservation)
        {
            return Table(b =>
            {
                engineflats.LogisticsSlot.StartLogisticsSlot(b);
                engineflats.LogisticsSlot.AddReservation(b, engineflats.LogisticsReservation.CreateLogisticsReservation(b, reservation, reservation, ItemTypes.BaseMaterial, 1, 0));
                var slot = engineflats.LogisticsSlot.EndLogisticsSlot(b);
                return LogisticsState.CreateLogisticsState(b, LogisticsState.CreateInventoryRestrictionsVector(b, new[] { 0 }), LogisticsState.CreateSlotsVector(b, new[] { slot }));
            });
        }

        /// <summary>
        /// An object of the player's build, with the logistics state of one slot of wood (its reservation slot 0) and
        /// an icon, as the backend holds them.
        /// </summary>
        uint BuiltWithLogistics(SessionManager session, ushort buildable, short x, ReservationFlags reservation, string icon)
        {
            uint built = _game.World.Build(session.Player.ID, x, 1, 0, buildable);
            _game.World.SetState(built, StateType.LogisticsStateType, Logistics(reservation));
            _game.World.SetState(built, StateType.Icon, Table(b => IconState.CreateIconState(b, b.CreateString(icon))));
            _game.World.Publish(built);
            PlayerStart.RunUntil(() => session.StateSync.HasObjectState(built, StateType.LogisticsStateType));
            return built;
        }

        [Fact]
        public void ALogisticsConnectionDraggedBetweenTwoSlotsAsksForItsResultShowsItAndIsMade()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton", ">_singleBtn", ">_startNewGame");
            PlayerStart.RunUntil(() => _root.CurrentSession != null && _root.CurrentSession.GameState != null
                && _root.CurrentSession.GameState.CurrentState == _root.CurrentSession.GameState.MainGame);
            SessionManager session = _root.CurrentSession;
            // A workbench putting out wood and a shelf taking it in.
            uint bench = BuiltWithLogistics(session, 100, 1, ReservationFlags.Output, "icons_objects/saw");
            uint shelf = BuiltWithLogistics(session, 101, 4, ReservationFlags.Input, "icons_objects/shelf");

            // The mode bar's logistics mode shows a widget for each, the bench's first; the widget under the pointer
            // comes to the front (listed last). The bench's slot is dragged onto the shelf's: the result is asked for
            // and shown.
            const string Slot = "_slotListContentRect/_slotPrefab(Clone)";
            PlayerStart.Type(">_logisticsButton", ">" + Slot + "#1 press", ">" + Slot + "#1 move");
            var toLabel = Fields.Get<TMPro.TMP_Text>(UnityEngine.Object.FindObjectOfType<LogisticsEditPanel>(), "_toEntityLabel");
            PlayerStart.RunUntil(() => toLabel.text == "Shelf");
            var asked = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(_server.Requests(RequestType.BatchedLogisticsConnectionResult).Single());
            Assert.Equal((bench, 0, shelf, 0, (uint)LogisticsConnectionMode.Replace),
                (asked.Connection.Value.From.EntityId, asked.Connection.Value.From.Slot, asked.Connection.Value.To.EntityId, asked.Connection.Value.To.Slot, asked.Mode));

            // Released there: the connection is asked to be made.
            PlayerStart.Type(">" + Slot + "#2 release");
            var made = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(_server.Requests(RequestType.CreateBatchedLogisticsConnection).Single());
            Assert.Equal((bench, shelf), (made.Connection.Value.From.EntityId, made.Connection.Value.To.EntityId));
            // The world makes it: the shelf's slot takes the bench's output.
            PlayerStart.RunUntil(() => LogisticsState.GetRootAsLogisticsState(session.StateSync.GetStateOfObject(shelf, StateType.LogisticsStateType)).Slots(0).Value.InputConnectionsLength == 1);
        }

        /// <summary>
        /// The first applicant hired from the personnel panel, its panels closed again; gives the employee's ID.
        /// </summary>
        static uint Hired(SessionManager session)
        {
            PlayerStart.Type(">_employeesButton", ">_openPersonnelButton", ">_listContentRect/_listItemPrefab(Clone)/_button");
            PlayerStart.RunUntil(() => session.StateSync.GetStatesOfType(StateType.Employee).States.Count == 1);
            PlayerStart.Type("<Escape>", "<Escape>");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<EmployeePanel>() == null);
            return session.StateSync.GetStatesOfType(StateType.Employee).States.Keys.Single();
        }

        [Fact]
        public void ALogisticsWorkplaceShowsItsReachAndItsEmployeesUntilClosed()
        {
            SessionManager session = Playing();
            // A hired applicant, and a logistics station built, the employee assigned to it as the world holds it.
            uint employee = Hired(session);
            uint station = _game.World.Build(session.Player.ID, -2, 1, 0, 109);
            _game.World.SetState(station, StateType.LogisticsWorkplace, Table(b => LogisticsWorkplace.CreateLogisticsWorkplace(b, LogisticsWorkplace.CreateEmployeesVector(b, new[] { employee }))));
            _game.World.Publish(station);
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(station) != null && session.StateSync.HasObjectState(station, StateType.LogisticsWorkplace));
            Transform stationObject = session.IDManager.GetObject(station).transform;
            int renderers = stationObject.GetComponentsInChildren<MeshRenderer>().Length;

            // Clicked in the world, its panel opens with the reach shown around it and the employee listed.
            PlayerStart.Type("@-1.5,1.5 click");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<LogisticsWorkplacePanel>() != null);
            LogisticsWorkplacePanel panel = UnityEngine.Object.FindObjectOfType<LogisticsWorkplacePanel>();
            Assert.Equal(renderers + 1, stationObject.GetComponentsInChildren<MeshRenderer>().Length);
            var list = Fields.Get<GUIList<AssignedEmployeeItem>>(Fields.Get<AssignedEmployeeWidget>(panel, "_employees"), "_list");
            Assert.Equal(new[] { employee }, Enumerable.Range(0, list.Count).Select(i => list[i].CustomID));

            PlayerStart.Type("<Escape>");
            Assert.Equal(renderers, stationObject.GetComponentsInChildren<MeshRenderer>().Length);
        }

        /// <summary>
        /// A new freeplay game from the main menu, its disclaimer dismissed, until the main game is on.
        /// </summary>
        SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton", ">_singleBtn", ">_startNewGame");
            PlayerStart.RunUntil(() => _root.CurrentSession != null && _root.CurrentSession.GameState != null
                && _root.CurrentSession.GameState.CurrentState == _root.CurrentSession.GameState.MainGame);
            return _root.CurrentSession;
        }

        [Fact]
        public void AnEmployeeClickedInTheWorldIsAssignedToAWorkplacePickedThereAndFired()
        {
            SessionManager session = Playing();
            // A hired applicant: the world's employee stands at (2, 2), two tiles from the player.
            uint employee = Hired(session);
            // A logistics station: a workplace with interactable tiles.
            uint station = _game.World.Build(session.Player.ID, 5, 1, 0, 109);
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(station) != null);

            // A click on the employee opens its panel; the workplace slot's add button starts picking; a click on the
            // station assigns it, in the world too.
            PlayerStart.Type("@2,2 click");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<EmployeePanel>() != null);
            PlayerStart.Type(">_workplaceSelection/_addButton", "@5.5,1.5 click");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.SetAIWorkplaceMessage).Count == 1);
            var assigned = UIntPairMessage.GetRootAsUIntPairMessage(_server.Messages(MessageType.SetAIWorkplaceMessage)[0]);
            Assert.Equal((employee, station), (assigned.First, assigned.Second));
            PlayerStart.RunUntil(() => AIState.GetRootAsAIState(session.StateSync.GetStateOfObject(employee, StateType.AIStateType)).Workplace == station);

            // Fire asks first; yes fires the employee, who leaves the world.
            PlayerStart.Type(">_fireEmployeeButton");
            Assert.Empty(_server.Messages(MessageType.FireEmployeeMessage));
            PlayerStart.Type(">_yesButton");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.FireEmployeeMessage).Count == 1);
            Assert.Equal(employee, _server.Messages(MessageType.FireEmployeeMessage)[0].GetUint(0));
            PlayerStart.RunUntil(() => !session.IDManager.DoesIDExist(employee));
        }
    }
}
