using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using FlatBuffers;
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
    /// [construction] J38: the blueprint designer in a local session started from the menu; what the client sends is
    /// kept by the recording server in front of the backend stand-in.
    /// </summary>
    [Collection("Engine")]
    public class BlueprintJobTests : PlayerRun
    {
        private const uint Desk = 1000;
        private const uint ToyCarMarket = 1001;
        private const ushort ToyCar = 1;
        private const ushort Motor = 2;

        /// <summary>
        /// A freeplay session in the main game, started from the menu.
        /// </summary>
        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            return PlayerStart.ToMainGame(_root);
        }

        [Fact]
        public void ABlueprintIsCreatedAModulePlacedOnItsGridAndItsPhaseAdvanced()
        {
            SessionManager session = Playing();
            uint company = session.PlayerData.Value.CompanyID;
            // The toy car's market and the company's right to make it and its modules; a designer desk next to the
            // player.
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(ToyCarMarket, StateType.MarketSegmentStateType, Table(b => engineflats.MarketSegmentState.CreateMarketSegmentState(b,
                    engineflats.MarketSegmentType.BasicProduct, ToyCar, 10, 100))),
                Record(ToyCarMarket, StateType.MarketSegmentExpectationsStateType, Table(b => engineflats.MarketSegmentExpectationsState.CreateMarketSegmentExpectationsState(b, 40))),
                Record(company, StateType.ProductionPossibilitiesStateType, Table(b => engineflats.ProductionPossibilitiesState.CreateProductionPossibilitiesState(b,
                    engineflats.ProductionPossibilitiesState.CreatePossibleMaterialTypesVector(b, new ushort[0]),
                    engineflats.ProductionPossibilitiesState.CreatePossibleModuleTypesVector(b, new ushort[] { 1, Motor }),
                    engineflats.ProductionPossibilitiesState.CreatePossibleProductTypesVector(b, new[] { ToyCar })))),
                Record(Desk, StateType.TileTransform, Table(b =>
                {
                    engineflats.TileTransformState.StartTileTransformState(b);
                    engineflats.TileTransformState.AddPosition(b, engineflats.Coordinate2.CreateCoordinate2(b, 1, 0));
                    return engineflats.TileTransformState.EndTileTransformState(b);
                })),
                Record(Desk, StateType.InteractableTiles, Table(b =>
                {
                    engineflats.InteractableTilesState.StartInteractabletilesVector(b, 1);
                    engineflats.Coordinate2.CreateCoordinate2(b, 0, 0);
                    return engineflats.InteractableTilesState.CreateInteractableTilesState(b, b.EndVector());
                })),
                Record(Desk, StateType.ObjectLook, Table(b => engineflats.ObjectLookState.CreateObjectLookState(b, b.CreateString("desk"), true))),
                Record(Desk, StateType.BlueprintDesigner, Table(b => engineflats.PartOfCompanyState.CreatePartOfCompanyState(b, company)))));

            // The player clicks the desk: the designer opens.
            PlayerStart.Type("@1.5,0.5 click");
            BlueprintDesigner designer = UnityEngine.Object.FindObjectOfType<BlueprintDesigner>();
            Assert.NotNull(designer);

            // A new blueprint for the toy car: it comes from the backend selected, in design, its grid in edit.
            Buttons.Click(Fields.Get<GUIButton>(Fields.Get<BlueprintList>(designer, "_blueprintList"), "_newButton"));
            var creation = Fields.Get<BlueprintCreationArea>(designer, "_blueprintCreationArea");
            ((IPointerClickHandler)creation.GetComponentsInChildren<SelectableProductListItem>(true).Single(item => item.CustomID == ToyCar))
                .OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            Buttons.Click(Fields.Get<GUIButton>(creation, "_createButton"));
            Assert.Equal(ToyCar, engineflats.NewBlueprintMessage.GetRootAsNewBlueprintMessage(_server.Messages(MessageType.NewBlueprintMessage).Single()).ProductTypeID);
            var control = (BlueprintDesigner.IControl)Fields.Get<object>(designer, "_control");
            PlayerStart.RunUntil(() => control.GetCurrentBlueprint() != null);
            BlueprintModel blueprint = control.GetCurrentBlueprint();
            Assert.Equal(ToyCar, blueprint.Type.ID);
            Assert.Equal(engineflats.BlueprintDefinitionPhase.DesignPhase, blueprint.Phase);
            Assert.True(Fields.Get<BlueprintEditBar>(designer, "_editBar").gameObject.activeSelf);

            // The motor placed on the grid's corner, as the grid designer places a module dropped there.
            control.PlaceModuleInGrid(blueprint.ID, Motor, new Coordinate2(1, 1), 0);
            PlayerStart.RunUntil(() => control.GetCurrentBlueprint().Modules.Length == 1);
            Assert.Equal(Motor, control.GetCurrentBlueprint().Modules[0].Module.ID);
            Assert.Equal(new Coordinate2(1, 1), control.GetCurrentBlueprint().Modules[0].Position);

            // Sent to production: the edit ends and the blueprint is in production.
            control.OnBlueprintAdvancePhase();
            PlayerStart.RunUntil(() => control.GetCurrentBlueprint().Phase == engineflats.BlueprintDefinitionPhase.ProductionPhase);
            ByteBuffer advance = _server.Requests(RequestType.AdvanceBlueprintPhaseRequest).Single();
            Assert.Equal(blueprint.ID, advance.GetUint(advance.Position));
            PlayerStart.RunUntil(() => !Fields.Get<BlueprintEditBar>(designer, "_editBar").gameObject.activeSelf);
        }
    }
}
