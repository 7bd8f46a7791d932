using System.Linq;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// The blueprint designer in a local session started from the menu; what the client sends is
    /// kept by the recording server in front of the backend stand-in.
    /// </summary>
    [Collection("Engine")]
    public class BlueprintJobTests : PlayerRun
    {
        private const ushort DesignerDesk = 107;
        private const ushort ToyCar = 1;
        private const ushort WoodenCase = 1;
        private const ushort Looks = 1;

        private static engineflats.BlueprintDefinitionState Definition(SessionManager session, uint blueprint)
        {
            return engineflats.BlueprintDefinitionState.GetRootAsBlueprintDefinitionState(session.StateSync.GetStateOfObject(blueprint, StateType.BlueprintDefinition));
        }

        [Fact]
        public void ABlueprintIsCreatedAtTheDesignerDeskAndSentToProductionOnceItsGridHoldsAModule()
        {
            _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(_root);
            World world = _game.World;
            // The toy car's market, which expects its looks; a designer desk beside the player.
            uint market = world.NewEntity();
            world.SetState(market, StateType.MarketSegmentStateType, Table(b => engineflats.MarketSegmentState.CreateMarketSegmentState(b,
                engineflats.MarketSegmentType.BasicProduct, ToyCar, 10, 100)));
            world.SetState(market, StateType.MarketSegmentExpectationsStateType, Table(b =>
            {
                engineflats.MarketSegmentExpectationsState.StartFeaturesVector(b, 1);
                engineflats.FeatureValue.CreateFeatureValue(b, Looks, 2);
                return engineflats.MarketSegmentExpectationsState.CreateMarketSegmentExpectationsState(b, 40, b.EndVector());
            }));
            world.Publish(market);
            uint desk = world.Build(session.Player.ID, 1, 0, 0, DesignerDesk);
            PlayerStart.RunUntil(() => session.IDManager.DoesIDExist(desk) && session.InteractableTilesManager.GetInteractableTiles(desk) != null);

            // A click on the desk opens the designer; a new blueprint for the toy car comes from the server in design,
            // its grid in edit.
            PlayerStart.Type("@1.5,0.5 click", ">_blueprintList/_newButton", ">_productTypeList/_contentRect/Toy Car", ">_blueprintCreationArea/_createButton");
            Assert.Equal(ToyCar, engineflats.NewBlueprintMessage.GetRootAsNewBlueprintMessage(_server.Messages(MessageType.NewBlueprintMessage).Single()).ProductTypeID);
            PlayerStart.RunUntil(() => session.StateSync.GetStatesOfType(StateType.BlueprintDefinition).States.Count == 1);
            uint blueprint = session.StateSync.GetStatesOfType(StateType.BlueprintDefinition).States.Keys.Single();
            var designer = UnityEngine.Object.FindObjectOfType<BlueprintDesigner>();
            var editBar = Fields.Get<BlueprintEditBar>(designer, "_editBar");
            PlayerStart.RunUntil(() => editBar.gameObject.activeSelf);

            // Named, and with the wooden case on the grid's corner as the server holds it once placed, with the looks it
            // gives, which the toy car must have (the grid takes the pointer's place on its image, which the stand-ins
            // do not map), the finish button sends it to production.
            PlayerStart.Type(">_blueprintNamingArea/_nameInput", "Racer");
            PlayerStart.RunUntil(() => Definition(session, blueprint).Name == "Racer");
            ushort caseModule = Definition(session, blueprint).CaseModule;
            world.SetState(blueprint, StateType.BlueprintDefinition, Table(b =>
            {
                StringOffset name = b.CreateString("Racer");
                engineflats.BlueprintDefinitionState.StartGridModulesVector(b, 1);
                engineflats.BlueprintGridModule.CreateBlueprintGridModule(b, WoodenCase, 1, 1, 0);
                VectorOffset grid = b.EndVector();
                engineflats.BlueprintDefinitionState.StartFeaturesVector(b, 1);
                engineflats.FeatureValue.CreateFeatureValue(b, Looks, 1);
                VectorOffset features = b.EndVector();
                return engineflats.BlueprintDefinitionState.CreateBlueprintDefinitionState(b, ToyCar, name, engineflats.BlueprintDefinitionPhase.DesignPhase, grid, caseModule, features);
            }));
            world.Publish(blueprint, StateType.BlueprintDefinition);
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(Fields.Get<FinishDesignChecklist>(designer, "_finishChecklist"), "_finishButton").interactable);
            PlayerStart.Type(">_finishChecklist/_finishButton");
            ByteBuffer advance = _server.Requests(RequestType.AdvanceBlueprintPhaseRequest).Single();
            Assert.Equal(blueprint, advance.GetUint(advance.Position));
            PlayerStart.RunUntil(() => Definition(session, blueprint).Phase == engineflats.BlueprintDefinitionPhase.ProductionPhase);
            PlayerStart.RunUntil(() => !editBar.gameObject.activeSelf);
        }
    }
}
