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
        const uint Foyer = 9005;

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
        /// An employee as the backend sends it, without a workplace; the scene's asset database holds the portraits.
        /// </summary>
        static void ReceiveEmployee(SessionManager session)
        {
            session.AssetDB.CharacterIcons = new System.Collections.Generic.List<CharacterIcon> { new CharacterIcon { GenderID = 0 }, new CharacterIcon { GenderID = 1 } };
            session.AssetDB.DynamicImageSettings.Backgrounds = new[] { new GameObject("background") };
            session.AssetDB.DynamicImageSettings.Poses = new[] { new DynamicImageSettings.AnimationFrame { AnimationState = "idle" } };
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
            // A crafter putting out wood and a shelf taking it in, named, with icons, as the world holds them.
            World world = _game.World;
            uint crafter = world.NewEntity();
            uint shelf = world.NewEntity();
            foreach ((uint entity, string name, ReservationFlags reservation) in new[] { (crafter, "Saw", ReservationFlags.Output), (shelf, "Shelf", ReservationFlags.Input) })
            {
                world.SetState(entity, StateType.Name, Table(b => NameState.CreateNameState(b, b.CreateString(name))));
                world.SetState(entity, StateType.InteractableTiles, Table(b => InteractableTilesState.CreateInteractableTilesState(b)));
                world.SetState(entity, StateType.Icon, Table(b => IconState.CreateIconState(b, b.CreateString("icons_objects/" + name.ToLower()))));
                world.SetState(entity, StateType.LogisticsStateType, Logistics(reservation));
            }
            world.Publish(crafter, shelf);
            PlayerStart.RunUntil(() => session.StateSync.HasObjectState(shelf, StateType.LogisticsStateType));

            // The panel's prefab hints at one shortcut.
            var hint = Fields.Get<LogisticsEditPanelHint>(session.GUIElements.Panels.Get<LogisticsEditPanel>(), "_hint");
            var description = new GameObject("description", typeof(RectTransform)).AddComponent<TMPro.TextMeshProUGUI>();
            var icon = new GameObject("icon", typeof(RectTransform)).AddComponent<UnityEngine.UI.Image>();
            description.transform.SetParent(hint.transform);
            icon.transform.SetParent(hint.transform);
            Fields.Set(hint, "_shortcut_descriptions", new[] { description });
            Fields.Set(hint, "_shortcut_icons", new[] { icon });

            // The mode bar's logistics mode: the panel and a widget per object.
            session.GameState.MainGame.OpenLogisticsModePanel();
            LogisticsEditPanel panel = UnityEngine.Object.FindObjectOfType<LogisticsEditPanel>();
            var left = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };

            // Dragged from the crafter's slot onto the shelf's: the result is asked for and shown.
            ((IPointerEnterHandler)WidgetSlot(crafter)).OnPointerEnter(left);
            ((IBeginDragHandler)WidgetSlot(crafter)).OnBeginDrag(left);
            ((IPointerExitHandler)WidgetSlot(crafter)).OnPointerExit(left);
            ((IPointerEnterHandler)WidgetSlot(shelf)).OnPointerEnter(left);
            var toLabel = Fields.Get<TMPro.TMP_Text>(panel, "_toEntityLabel");
            PlayerStart.RunUntil(() => toLabel.text == "Shelf");
            var asked = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(_server.Requests(RequestType.BatchedLogisticsConnectionResult).Single());
            Assert.Equal((crafter, 0, shelf, 0, (uint)LogisticsConnectionMode.Replace),
                (asked.Connection.Value.From.EntityId, asked.Connection.Value.From.Slot, asked.Connection.Value.To.EntityId, asked.Connection.Value.To.Slot, asked.Mode));

            // Released there: the connection is asked to be made.
            ((IEndDragHandler)WidgetSlot(crafter)).OnEndDrag(left);
            var made = CreateBatchedLogisticsConnectionRequest.GetRootAsCreateBatchedLogisticsConnectionRequest(_server.Requests(RequestType.CreateBatchedLogisticsConnection).Single());
            Assert.Equal((crafter, shelf), (made.Connection.Value.From.EntityId, made.Connection.Value.To.EntityId));
            // The world makes it: the shelf's slot takes the crafter's output.
            PlayerStart.RunUntil(() => LogisticsState.GetRootAsLogisticsState(session.StateSync.GetStateOfObject(shelf, StateType.LogisticsStateType)).Slots(0).Value.InputConnectionsLength == 1);
        }

        [Fact]
        public void ALogisticsWorkplaceShowsItsReachAndItsEmployeesUntilClosed()
        {
            SessionManager session = MainGame();
            // The scene's range indicator.
            session.AssetDB.LogisticsRangeIndicator = EngineHost.BuildPrefab(typeof(MeshRenderer));
            session.AssetDB.LogisticsRangeIndicator.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Range"));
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
        public void AnEmployeeIsAssignedToAWorkplacePickedInTheWorldAndFired()
        {
            SessionManager session = MainGame();
            // An employee without a workplace, and a free production workplace standing in the world at (2, 1).
            ReceiveEmployee(session);
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Workplace, StateType.ProductionWorkplaceStateType, Table(b => ProductionWorkplace.CreateProductionWorkplace(b, 0))),
                Record(Workplace, StateType.InteractableTiles, Table(b => InteractableTilesState.CreateInteractableTilesState(b))),
                Record(Workplace, StateType.TileTransform, Table(b =>
                {
                    TileTransformState.StartTileTransformState(b);
                    TileTransformState.AddPosition(b, engineflats.Coordinate2.CreateCoordinate2(b, 2, 1));
                    return TileTransformState.EndTileTransformState(b);
                })),
                Record(Workplace, StateType.ObjectLook, Table(b => ObjectLookState.CreateObjectLookState(b, b.CreateString("workplace"), true)))));

            // The panel's prefab has one workplace slot.
            var prefabSlot = Fields.Get<AIEnvironmentSlotWidget>(session.GUIElements.Panels.Get<EmployeePanel>(), "_workplaceSelection");
            JobDefinitionSlot workplaceSlot = Prefabs.Build<JobDefinitionSlot>();
            workplaceSlot.transform.SetParent(prefabSlot.transform);
            Fields.Set(prefabSlot, "_slots", new[] { workplaceSlot });

            session.GameState.MainGame.OpenEmployeePanel(Employee);
            EmployeePanel panel = UnityEngine.Object.FindObjectOfType<EmployeePanel>();

            // The workplace slot's add button starts picking; a click on the workplace in the world assigns it.
            var slot = Fields.Get<AIEnvironmentSlotWidget>(panel, "_workplaceSelection");
            Buttons.Click(Fields.Get<GUIButton>(slot, "_addButton"));
            Assert.Same(session.GameState.MainGame.InteractionState.ChooseObject, session.GameState.MainGame.InteractionState.States.Current);
            PlayerStart.Type("@2.5,1.5 click");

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
