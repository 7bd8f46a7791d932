using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using engineflats;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// [market-logistics] jobs that need the main game: a local session started from the main menu until
    /// MainGameState runs, its panels opened as the main game opens them, fed states as the backend sends them;
    /// what the client sends is kept by a RecordingServer.
    /// </summary>
    [Collection("Engine")]
    public class LogisticsJobTests : PlayerRun
    {
        const uint Employee = 9001;
        const uint Workplace = 9002;
        const uint Crafter = 9003;
        const uint Shelf = 9004;
        const uint Foyer = 9005;
        const uint Building = 9006;
        const uint SaleSign = 9007;

        /// <summary>
        /// A freeplay session from the main menu until the main game runs; beforeMainGame may give it the states the
        /// backend would send at its start.
        /// </summary>
        SessionManager MainGame(Action<SessionManager> beforeMainGame = null)
        {
            _root = PlayerStart.ToMainMenu();
            _root.InitializeSession(MainMenu.StartMode.SingleplayerWithMod, new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD }, false);
            SessionManager session = _root.CurrentSession;
            beforeMainGame?.Invoke(session);
            PlayerStart.RunUntil(() => session.GameState != null && session.GameState.CurrentState == session.GameState.MainGame);
            return session;
        }

        /// <summary>
        /// An employee as the backend sends it, without a workplace.
        /// </summary>
        static void ReceiveEmployee(SessionManager session)
        {
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Employee, StateType.Employee, Table(b => EmployeeState.CreateEmployeeState(b, Gender.Female))),
                Record(Employee, StateType.Name, Table(b => NameState.CreateNameState(b, b.CreateString("Grace")))),
                Record(Employee, StateType.AIStateType, Table(b => AIState.CreateAIState(b))),
                Record(Employee, StateType.CharacterLook, Table(b => CharacterLookState.CreateCharacterLookState(b)))));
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

        static LogisticsWidgetSlot WidgetSlot(uint entity)
        {
            LogisticsWidget widget = UnityEngine.Object.FindObjectsOfType<LogisticsWidget>().Single(w => w.EntityID == entity);
            return widget.GetSlotWithSlotIndex(0);
        }

        [Fact]
        public void ALogisticsConnectionDraggedBetweenTwoSlotsAsksForItsResultShowsItAndIsMade()
        {
            SessionManager session = MainGame();
            // A crafter putting out wood and a shelf taking it in, named, with icons, standing in the world.
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Crafter, StateType.Name, Table(b => NameState.CreateNameState(b, b.CreateString("Saw")))),
                Record(Crafter, StateType.InteractableTiles, Table(b => InteractableTilesState.CreateInteractableTilesState(b))),
                Record(Crafter, StateType.Icon, Table(b => IconState.CreateIconState(b, b.CreateString("icons_objects/saw")))),
                Record(Crafter, StateType.LogisticsStateType, Logistics(ReservationFlags.Output)),
                Record(Shelf, StateType.Name, Table(b => NameState.CreateNameState(b, b.CreateString("Shelf")))),
                Record(Shelf, StateType.InteractableTiles, Table(b => InteractableTilesState.CreateInteractableTilesState(b))),
                Record(Shelf, StateType.Icon, Table(b => IconState.CreateIconState(b, b.CreateString("icons_objects/shelf")))),
                Record(Shelf, StateType.LogisticsStateType, Logistics(ReservationFlags.Input))));

            // The mode bar's logistics mode: the panel and a widget per object.
            session.GameState.MainGame.OpenLogisticsModePanel();
            LogisticsEditPanel panel = UnityEngine.Object.FindObjectOfType<LogisticsEditPanel>();
            var left = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };

            // Dragged from the crafter's slot onto the shelf's: the result is asked for and shown.
            ((IPointerEnterHandler)WidgetSlot(Crafter)).OnPointerEnter(left);
            ((IBeginDragHandler)WidgetSlot(Crafter)).OnBeginDrag(left);
            ((IPointerExitHandler)WidgetSlot(Crafter)).OnPointerExit(left);
            ((IPointerEnterHandler)WidgetSlot(Shelf)).OnPointerEnter(left);
            var toLabel = Fields.Get<TMPro.TMP_Text>(panel, "_toEntityLabel");
            PlayerStart.RunUntil(() => toLabel.text == "Shelf");
            var asked = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(_server.Requests(RequestType.BatchedLogisticsConnectionResult).Single());
            Assert.Equal((Crafter, 0, Shelf, 0, (uint)LogisticsConnectionMode.Replace),
                (asked.Connection.Value.From.EntityId, asked.Connection.Value.From.Slot, asked.Connection.Value.To.EntityId, asked.Connection.Value.To.Slot, asked.Mode));

            // Released there: the connection is asked to be made.
            ((IEndDragHandler)WidgetSlot(Crafter)).OnEndDrag(left);
            var made = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(_server.Requests(RequestType.CreateBatchedLogisticsConnection).Single());
            Assert.Equal((Crafter, Shelf), (made.Connection.Value.From.EntityId, made.Connection.Value.To.EntityId));
        }

        [Fact]
        public void ALogisticsWorkplaceShowsItsReachAndItsEmployeesUntilClosed()
        {
            SessionManager session = MainGame();
            ReceiveEmployee(session);
            // A logistics workplace reaching 5 tiles with the employee assigned, standing in the world.
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Foyer, StateType.InteractableTiles, Table(b => InteractableTilesState.CreateInteractableTilesState(b))),
                Record(Foyer, StateType.EntitiesInReachStateType, Table(b => EntitiesInReach.CreateEntitiesInReach(b, 5))),
                Record(Foyer, StateType.LogisticsWorkplace, Table(b => LogisticsWorkplace.CreateLogisticsWorkplace(b, LogisticsWorkplace.CreateEmployeesVector(b, new[] { Employee }))))));

            // Clicked in the world, its panel opens with the reach shown around it.
            Assert.True(session.GameState.MainGame.InteractionState.General.OpenPanelInteractions.OpenPanel(Foyer));
            LogisticsWorkplacePanel panel = UnityEngine.Object.FindObjectOfType<LogisticsWorkplacePanel>();
            Transform foyer = session.IDManager.GetObject(Foyer).transform;
            Assert.Single(foyer.GetComponentsInChildren<MeshRenderer>());

            var list = Fields.Get<GUIList<AssignedEmployeeItem>>(Fields.Get<AssignedEmployeeWidget>(panel, "_employees"), "_list");
            Assert.Equal(new[] { Employee }, Enumerable.Range(0, list.Count).Select(i => list[i].CustomID));

            panel.Close();
            Assert.Empty(foyer.GetComponentsInChildren<MeshRenderer>());
        }

        [Fact]
        public void ABuildingForSaleShowsItsPriceAndIsBought()
        {
            SessionManager session = MainGame();
            // The plot's data holds a building of two blocks; it is for sale at 25000, its sign standing in the world.
            session.Plots.PlotData.Buildings = new[] { new GalroLio.EditorUtil.Building(1) { Size = 2, Area = { new Coordinate2(0, 0), new Coordinate2(1, 0) } } };
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Building, StateType.BuildingStateType, Table(b => BuildingState.CreateBuildingState(b, 1, false, 25000))),
                Record(SaleSign, StateType.InteractableTiles, Table(b => InteractableTilesState.CreateInteractableTilesState(b))),
                Record(SaleSign, StateType.PartOfBuildingStateType, Table(b => PartOfBuildingState.CreatePartOfBuildingState(b, Building))),
                Record(SaleSign, StateType.BuildingForSalePointStateType, EmptyTable())));

            // Clicked in the world, the sign's panel shows the building's price; buy unlocks the building.
            Assert.True(session.GameState.MainGame.InteractionState.General.OpenPanelInteractions.OpenPanel(SaleSign));
            BuildingForSalePanel panel = UnityEngine.Object.FindObjectOfType<BuildingForSalePanel>();
            Assert.Equal(25000.ToMonetaryString(), Fields.Get<TMPro.TMP_Text>(panel, "_priceLabel").text);
            Buttons.Click(Fields.Get<GUIButton>(panel, "_buyButton"));
            Assert.Equal(new[] { Building }, _server.Messages(MessageType.UnlockBuildingMessage).Select(content => content.GetUint(0)));
        }

        [Fact]
        public void AChallengeShowsItsPanelWithTheChallengesDataAndProgress()
        {
            // A challenge's level and its progress (three tiers) and goals on object 1, sent at the start.
            SessionManager session = MainGame(start => start.StateSync.ReceiveStateSyncPacket(Packet(
                Record(1, StateType.LevelIdentifierStateType, Table(b => LevelIdentifier.CreateLevelIdentifier(b, b.CreateString("base/challenges/challenge01"), LevelType.Challenge))),
                Record(1, StateType.ProgressStateType, Table(b => ProgressState.CreateProgressState(b, ProgressState.CreateTiersVector(b, new[] { 100000f, 150000f, 250000f }), 120000f))),
                Record(1, StateType.GoalsStateType, Table(b =>
                {
                    GoalsState.StartGoalsVector(b, 2);
                    GoalProgress.CreateGoalProgress(b, 0f, 1f);
                    GoalProgress.CreateGoalProgress(b, 40000f, 100000f);
                    return GoalsState.CreateGoalsState(b, b.EndVector());
                })))));

            ChallengePanel panel = UnityEngine.Object.FindObjectOfType<ChallengePanel>();
            // The main game opened the challenge's panel: its title, the progress in its metric's unit, its goals.
            Assert.Equal("Money Maker", Fields.Get<TMPro.TMP_Text>(panel, "_titleText").text);
            Assert.Equal("120 000 credits", Fields.Get<TMPro.TMP_Text>(Fields.Get<ChallengeProgressWidget>(panel, "_progress"), "_currentValue").text);
            var goals = Fields.Get<GUIList<ChallengeGoalItem>>(panel, "_goalsList");
            Assert.Equal(2, goals.Count);
        }

        [Fact]
        public void AnEmployeeIsAssignedToAWorkplacePickedInTheWorldAndFired()
        {
            SessionManager session = MainGame();
            // An employee without a workplace, and a free production workplace standing in the world.
            ReceiveEmployee(session);
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Workplace, StateType.ProductionWorkplaceStateType, Table(b => ProductionWorkplace.CreateProductionWorkplace(b, 0))),
                Record(Workplace, StateType.InteractableTiles, Table(b => InteractableTilesState.CreateInteractableTilesState(b)))));

            session.GameState.MainGame.OpenEmployeePanel(Employee);
            EmployeePanel panel = UnityEngine.Object.FindObjectOfType<EmployeePanel>();

            // The workplace slot's add button starts picking; a click on the workplace in the world assigns it.
            var slot = Fields.Get<AIEnvironmentSlotWidget>(panel, "_workplaceSelection");
            Buttons.Click(Fields.Get<GUIButton>(slot, "_addButton"));
            Assert.Same(session.GameState.MainGame.InteractionState.ChooseObject, session.GameState.MainGame.InteractionState.States.Current);
            Mouse.Click(session.MouseInput, MouseButton.Left, session.IDManager.GetOrCreateObject(Workplace));

            Assert.Same(session.GameState.MainGame.InteractionState.General, session.GameState.MainGame.InteractionState.States.Current);
            Assert.Equal(new[] { (Employee, Workplace) }, _server.Messages(MessageType.SetAIWorkplaceMessage)
                .Select(content => UIntPairMessage.GetRootAsUIntPairMessage(content)).Select(pair => (pair.First, pair.Second)));

            // Fire asks first; yes fires the selected employee.
            Buttons.Click(Fields.Get<GUIButton>(panel, "_fireEmployeeButton"));
            Assert.Empty(_server.Messages(MessageType.FireEmployeeMessage));
            Buttons.Click(Fields.Get<GUIButton>(panel, "_yesButton"));
            Assert.Equal(new[] { Employee }, _server.Messages(MessageType.FireEmployeeMessage).Select(content => content.GetUint(0)));
        }
    }
}
