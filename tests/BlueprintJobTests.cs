using System;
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

            // Named, renamed with a second click into the name field.
            PlayerStart.Type(">_blueprintNamingArea/_nameInput", "Car");
            PlayerStart.RunUntil(() => Definition(session, blueprint).Name == "Car");
            PlayerStart.Type(">_blueprintNamingArea/_nameInput", "Racer");
            PlayerStart.RunUntil(() => Definition(session, blueprint).Name == "Racer");

            // The grid takes the pointer's place on its image, a sixteenth of it a cell: the wooden case picked from the
            // module list is put on cell (1, 0) once the server allows it there, picked up there and put on (0, 1), picked
            // up again and thrown away.
            var gridDesigner = Fields.Get<GridDesigner>(Fields.Get<ProductDesigner>(designer, "_productDesignArea"), "_gridDesigner");
            Func<string> cells = () => string.Join(" ", Enumerable.Range(0, Definition(session, blueprint).GridModulesLength)
                .Select(i => Definition(session, blueprint).GridModules(i).Value).Select(module => module.PosX + "," + module.PosY));
            PlayerStart.Type(">_listItemViewPrefab(Clone)", ">_gridTargetImage 0.09,0.03 move");
            PlayerStart.RunUntil(() => Fields.Get<bool>(gridDesigner, "_placementAllowed"));
            PlayerStart.Type(">_gridTargetImage 0.09,0.03");
            PlayerStart.RunUntil(() => cells() == "1,0");
            PlayerStart.Type(">_gridTargetImage 0.09,0.03", ">_gridTargetImage 0.03,0.09 move");
            PlayerStart.RunUntil(() => Fields.Get<bool>(gridDesigner, "_placementAllowed"));
            PlayerStart.Type(">_gridTargetImage 0.03,0.09");
            PlayerStart.RunUntil(() => cells() == "0,1");
            PlayerStart.Type(">_gridTargetImage 0.03,0.09", ">_trashButton");
            PlayerStart.RunUntil(() => cells() == "");

            // With the wooden case on the grid as the server holds it once placed, with the looks it gives, which the toy
            // car must have, the finish button sends it to production.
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
