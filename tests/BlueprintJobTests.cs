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
        private const ushort ToyCar = 1;

        private static engineflats.BlueprintDefinitionState Definition(SessionManager session, uint blueprint)
        {
            return engineflats.BlueprintDefinitionState.GetRootAsBlueprintDefinitionState(session.StateSync.GetStateOfObject(blueprint, StateType.BlueprintDefinition));
        }

        [Fact]
        public void ABlueprintDesignedAtTheDeskGoesToProductionIsAssembledAtTheTableAndListedInTheMarket()
        {
            _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(_root);
            // Two wooden cases crafted at the workbench; a designer desk and an assembly table built.
            (uint pallet, uint bench) = WorldObjectJobTests.PalletAndWorkbench(_server, session);
            WorldObjectJobTests.Clicked(session, bench);
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<CrafterPanel>() != null);
            PlayerStart.Type(">_crafterModuleListParent/_crafterModuleListItemPrefab(Clone)#1");
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(UnityEngine.Object.FindObjectOfType<CrafterPanel>(), "_craftButton").interactable);
            PlayerStart.Type(">_amountSlider/_slider", "<RightArrow>", ">_craftButton", "<Escape>");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, session.Player.ID, 2).ContentMaterialAmount == 2);
            WorldObjectJobTests.Place(_server, session, 1, "Designer", "5.9,10.5");
            WorldObjectJobTests.Place(_server, session, 1, "Assembly", "9.9,10.5");

            // A click on the desk opens the designer; a new blueprint for the toy car comes from the server in design,
            // its grid in edit.
            PlayerStart.Type("@6,10.5", "@6,10.5 click", ">_blueprintList/_newButton", ">_productTypeList/_contentRect/Toy Car", ">_blueprintCreationArea/_createButton");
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
            // up again and thrown away, and put on (1, 0) again. The blueprint's looks are its case's and its grid's.
            var gridDesigner = Fields.Get<GridDesigner>(Fields.Get<ProductDesigner>(designer, "_productDesignArea"), "_gridDesigner");
            Func<string> cells = () => string.Join(" ", Enumerable.Range(0, Definition(session, blueprint).GridModulesLength)
                .Select(i => Definition(session, blueprint).GridModules(i).Value).Select(module => module.PosX + "," + module.PosY));
            Func<sbyte> looks = () => Definition(session, blueprint).Features(0).Value.Value;
            Assert.Equal(1, looks());
            foreach (string[] lines in new[]
            {
                new[] { ">_listItemViewPrefab(Clone)", "1,0" }, new[] { ">_gridTargetImage 0.09,0.03", "0,1" }, new[] { ">_gridTargetImage 0.03,0.09", "" }, new[] { ">_listItemViewPrefab(Clone)", "1,0" }
            })
            {
                string point = lines[1] == "" ? ">_trashButton" : ">_gridTargetImage " + (lines[1] == "1,0" ? "0.09,0.03" : "0.03,0.09");
                PlayerStart.Type(lines[0]);
                if (lines[1] != "")
                {
                    PlayerStart.Type(point + " move");
                    PlayerStart.RunUntil(() => Fields.Get<bool>(gridDesigner, "_placementAllowed"));
                }
                PlayerStart.Type(point);
                PlayerStart.RunUntil(() => cells() == lines[1] && looks() == (lines[1] == "" ? 1 : 2));
            }

            // Another case on the first one's cell is refused: a click there puts nothing on the grid.
            var asked = Fields.Get<System.Collections.Generic.Dictionary<ushort, Action<bool>>>(Fields.Get<BlueprintDesigner.IControl>(designer, "_control"), "_answerCallbacks");
            PlayerStart.Type(">_listItemViewPrefab(Clone)", ">_gridTargetImage 0.09,0.03 move");
            PlayerStart.RunUntil(() => asked.Count == 0);
            Assert.False(Fields.Get<bool>(gridDesigner, "_placementAllowed"));
            PlayerStart.Type(">_gridTargetImage 0.09,0.03", ">_gridTargetImage 0.09,0.03 right");

            // With the looks the toy car must have, the finish button sends it to production.
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(Fields.Get<FinishDesignChecklist>(designer, "_finishChecklist"), "_finishButton").interactable);
            PlayerStart.Type(">_finishChecklist/_finishButton");
            ByteBuffer advance = _server.Requests(RequestType.AdvanceBlueprintPhaseRequest).Single();
            Assert.Equal(blueprint, advance.GetUint(advance.Position));
            PlayerStart.RunUntil(() => Definition(session, blueprint).Phase == engineflats.BlueprintDefinitionPhase.ProductionPhase);
            PlayerStart.RunUntil(() => !editBar.gameObject.activeSelf);

            // The assembly table lists it: selected, one is assembled from the two wooden cases, and cancelled.
            uint table = session.StateSync.GetStatesOfType(StateType.Assembly).States.Keys.Single();
            Func<engineflats.AssemblyState> assembly = () => engineflats.AssemblyState.GetRootAsAssemblyState(session.StateSync.GetStateOfObject(table, StateType.Assembly));
            PlayerStart.Type("<Escape>", "@10,10.5 click");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<AssemblyPanel>() != null);
            PlayerStart.Type(">m_Content/_blueprintItemViewPrefab(Clone)");
            PlayerStart.RunUntil(() => assembly().CurrentBlueprint == blueprint);
            PlayerStart.Type(">_assembleButton");
            PlayerStart.RunUntil(() => assembly().CurrentMode == engineflats.AssemblyMode.Assembling && WorldObjectJobTests.Slot(session, session.Player.ID, 2).ContentMaterialAmount == 0);
            PlayerStart.Type(">AssemblyPanel(Clone)/_cancelButton");
            PlayerStart.RunUntil(() => assembly().CurrentMode == engineflats.AssemblyMode.Idle);

            // The market window lists it among the company's products.
            PlayerStart.Type("<Escape>", ">ButtonOpenMarketWindow");
            var products = Fields.Get<GUIList<ProductSelectionItem>>(UnityEngine.Object.FindObjectOfType<MarketPanel>(), "_productList");
            PlayerStart.RunUntil(() => products.Count == 1 && products[0].CustomID == blueprint);
        }
    }
}
