using System.Linq;
using engineflats;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using UnityEngine;
using Xunit;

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
        static LogisticsState Logistics(SessionManager session, uint entity)
        {
            return LogisticsState.GetRootAsLogisticsState(session.StateSync.GetStateOfObject(entity, StateType.LogisticsStateType));
        }

        [Fact]
        public void LogisticsConnectionsDraggedBetweenAPalletsAndAWorkbenchsSlotsAreTheWorldsOnes()
        {
            SessionManager session = Playing();
            (uint pallet, uint bench) = WorldObjectJobTests.PalletAndWorkbench(_server, session);

            // In the mode bar's logistics mode each has a widget (the one under the pointer comes to the front, listed
            // last). The pallet's wood slot dragged onto the workbench's new slot: the world's answer is shown, and
            // the release makes the workbench a wood slot taking the pallet's.
            const string Slot = ">_slotListContentRect/_slotPrefab(Clone)#";
            PlayerStart.Type(">_logisticsButton", Slot + "1 press", ">_newSlot#1 move");
            var editPanel = UnityEngine.Object.FindObjectOfType<LogisticsEditPanel>();
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TMP_Text>(editPanel, "_toEntityLabel").text == "Workbench");
            PlayerStart.Type(">_newSlot#2 release");
            PlayerStart.RunUntil(() => Logistics(session, bench).SlotsLength == 1);
            Assert.Equal((pallet, 0), (Logistics(session, bench).Slots(0).Value.InputConnections(0).Value.EntityId, Logistics(session, bench).Slots(0).Value.InputConnections(0).Value.Slot));
            PlayerStart.RunUntil(() => session.LogisticsWidgets.FindWidget(bench).GetSlotWithSlotIndex(0) != null
                && session.LogisticsWidgets.FindWidget(pallet).Model.Slots[0].OutputConnections.Count == 1);

            // The metal slot the same way: a second link.
            PlayerStart.Type(Slot + "2 press", ">_newSlot#1 move", ">_newSlot#2 release");
            PlayerStart.RunUntil(() => Logistics(session, bench).SlotsLength == 2);
            Assert.Equal(2u, Logistics(session, bench).Slots(1).Value.Reservation.Value.ItemType.Id);

            // The pallet's wood slot onto its own new slot, then that new slot, which has no material to give, onto the
            // workbench: the world refuses both, and the panel says so.
            System.Func<string> hint = () => Fields.Get<TMPro.TextMeshProUGUI>(Fields.Get<LogisticsEditPanelHint>(editPanel, "_hint"), "_hintText").text;
            PlayerStart.Type(Slot + "1 press", ">_newSlot#2 move");
            PlayerStart.RunUntil(() => hint() == "Start and destination are the same.");
            PlayerStart.Type(">_newSlot#2 release", ">_newSlot#2 press", Slot + "1 move");
            PlayerStart.RunUntil(() => hint() == "A reservation slot is missing.");
            PlayerStart.Type(Slot + "3 release");
            PlayerStart.RunUntil(() => _server.Requests(RequestType.CreateBatchedLogisticsConnection).Count == 4);
            Assert.Equal(2, Logistics(session, bench).SlotsLength);

            // Once the new links' lines have flashed, the wood link's bandwidth is raised at the pallet's selected wood slot;
            // a Ctrl+right drag (an add) from there onto the workbench's wood slot, where the link is already, keeps it.
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectsOfType<LogisticsConnectionLine>().All(line => !line.IsFlashing));
            LogisticsWidget palletWidget = session.LogisticsWidgets.FindWidget(pallet);
            PlayerStart.Click(palletWidget.GetSlotWithSlotIndex(0));
            PlayerStart.Click(Fields.Get<UnityEngine.UI.Button>(Fields.Get<LogisticsBandwidthWidget>(palletWidget, "_bandwidthWidget"), "_increaseButton"));
            PlayerStart.RunUntil(() => Logistics(session, pallet).Slots(0).Value.OutputConnections(0).Value.SplitValue == 2);
            PlayerStart.Type("<LeftControl down>");
            PlayerStart.Click(palletWidget.GetSlotWithSlotIndex(0), "press right");
            PlayerStart.Click(session.LogisticsWidgets.FindWidget(bench).GetSlotWithSlotIndex(0), "move");
            PlayerStart.Click(session.LogisticsWidgets.FindWidget(bench).GetSlotWithSlotIndex(0), "release");
            PlayerStart.Type("<LeftControl up>");
            var connect = session.GameState.MainGame.InteractionState.EditLogistics.ConnectInteraction;
            PlayerStart.RunUntil(() => _server.Requests(RequestType.CreateBatchedLogisticsConnection).Count == 5 && Fields.Get<object>(connect, "_requestedEnd") == null);
            Assert.Equal(2u, Logistics(session, pallet).Slots(0).Value.OutputConnections(0).Value.SplitValue);
            // Then a link's delete button breaks it in the world.
            PlayerStart.Type(">_connectionOptions/_deleteButton#1");
            PlayerStart.RunUntil(() => Enumerable.Range(0, 2).Sum(i => Logistics(session, bench).Slots(i).Value.InputConnectionsLength) == 1);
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
        public void AnEmployeeClickedInTheWorldIsAssignedToAStationPickedThereWhichListsItUntilItIsFired()
        {
            SessionManager session = Playing();
            // A hired applicant: the world's employee stands at (2, 2), two tiles from the player.
            uint employee = Hired(session);
            // A logistics station: a workplace with interactable tiles.
            uint station = _game.World.Build(session.Player.ID, 5, 1, 0, 109);
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(station) != null);
            Transform stationObject = session.IDManager.GetObject(station).transform;
            int renderers = stationObject.GetComponentsInChildren<MeshRenderer>().Length;

            // A click on the employee opens its panel; the workplace slot's add button starts picking; a click on the
            // station assigns it, in the world too.
            PlayerStart.Type("@2,2 click");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<EmployeePanel>() != null);
            PlayerStart.Type(">_workplaceSelection/_addButton", "@5.5,1.5 click");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.SetAIWorkplaceMessage).Count == 1);
            var assigned = UIntPairMessage.GetRootAsUIntPairMessage(_server.Messages(MessageType.SetAIWorkplaceMessage)[0]);
            Assert.Equal((employee, station), (assigned.First, assigned.Second));
            PlayerStart.RunUntil(() => AIState.GetRootAsAIState(session.StateSync.GetStateOfObject(employee, StateType.AIStateType)).Workplace == station);

            // The station clicked in the world: its panel shows the reach around it and lists the employee, whose click
            // there ripples and opens its panel, until closed.
            PlayerStart.Type("<Escape>", "@5.5,1.5 click");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<LogisticsWorkplacePanel>() != null);
            Assert.Equal(renderers + 1, stationObject.GetComponentsInChildren<MeshRenderer>().Length);
            var list = Fields.Get<GUIList<AssignedEmployeeItem>>(Fields.Get<AssignedEmployeeWidget>(UnityEngine.Object.FindObjectOfType<LogisticsWorkplacePanel>(), "_employees"), "_list");
            PlayerStart.RunUntil(() => list.Count == 1 && list[0].CustomID == employee);
            PlayerStart.Click(list[0]);
            GameObject ripple = Fields.Get<RectTransform>(list[0], "_outlineBorderRect").gameObject;
            Assert.True(ripple.activeSelf);
            PlayerStart.RunUntil(() => !ripple.activeSelf && UnityEngine.Object.FindObjectOfType<EmployeePanel>() != null);
            PlayerStart.Type(">InteractionWindow(Clone)/_closeButton");
            Assert.Equal(renderers, stationObject.GetComponentsInChildren<MeshRenderer>().Length);

            // Fire asks first; yes fires the employee, who leaves the world and the station.
            PlayerStart.Type(">_fireEmployeeButton");
            Assert.Empty(_server.Messages(MessageType.FireEmployeeMessage));
            PlayerStart.Type(">_yesButton");
            PlayerStart.RunUntil(() => _server.Messages(MessageType.FireEmployeeMessage).Count == 1);
            Assert.Equal(employee, _server.Messages(MessageType.FireEmployeeMessage)[0].GetUint(0));
            PlayerStart.RunUntil(() => !session.IDManager.DoesIDExist(employee));
            Assert.Equal(0, LogisticsWorkplace.GetRootAsLogisticsWorkplace(session.StateSync.GetStateOfObject(station, StateType.LogisticsWorkplace)).EmployeesLength);
        }
    }
}
