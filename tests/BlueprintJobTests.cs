using System;
using System.Linq;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using GalroLio.Utilities;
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
        public void ABlueprintDesignedAtTheDeskGoesToProductionIsAssembledAtTheTableListedInTheMarketAndSoldAtAPallet()
        {
            // Days of two seconds; a wooden case crafted, and a module assembled, in half a second; the assembly table takes
            // only its metal.
            ChangeGameData(data =>
            {
                data["TuningValues"]["SecondsPerDay"] = 2;
                data["BuildableProperties"]["102"]["NeededMaterials"].AsArray().RemoveAt(0);
                data["CrafterProperties"]["100"]["PossibleModules"][0]["Duration"] = 0.5;
                data["Modules"]["1"]["AssemblyTime"] = 0.5;
            });
            _root = PlayerStart.ToMainMenu();
            SessionManager session = PlayerStart.ToMainGame(_root);
            uint player = session.Player.ID;
            // Four wooden cases crafted at the workbench: once the time is up they are in its output slot, from which they
            // are carried to the inventory bar; a designer desk and an assembly table built.
            (uint pallet, uint bench) = WorldObjectJobTests.PalletAndWorkbench(_server, session);
            WorldObjectJobTests.Clicked(session, bench);
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<CrafterPanel>() != null);
            PlayerStart.Type(">_crafterModuleListParent/_crafterModuleListItemPrefab(Clone)#1");
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(UnityEngine.Object.FindObjectOfType<CrafterPanel>(), "_craftButton").interactable);
            PlayerStart.Type(">_amountSlider/_slider", "<RightArrow>", "<RightArrow>", "<RightArrow>", ">_craftButton");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, bench, 1).ContentMaterialAmount == 4);
            // Idle again, its slider tops out at the one case the output's stack of five still takes.
            var panel = UnityEngine.Object.FindObjectOfType<CrafterPanel>();
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(panel, "_craftButton").gameObject.activeSelf);
            PlayerStart.Type(">_amountSlider/_slider", "<RightArrow>", "<RightArrow>");
            Assert.Equal("1", Fields.Get<TMPro.TMP_Text>(Fields.Get<SettingSlider>(panel, "_amountSlider"), "_valueText").text);
            // Two cases crafted at a second workbench, out of its reach: back at the first one, its slider still tops out at
            // the one case its own output takes.
            uint second = _game.World.Build(player, 12, 7, 0, 100);
            Func<uint, CrafterPanel> opened = crafter =>
            {
                WorldObjectJobTests.Clicked(session, crafter);
                PlayerStart.RunUntil(() => session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(crafter).transform) != null);
                return session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(crafter).transform).GetComponentInChildren<CrafterPanel>();
            };
            panel = opened(second);
            PlayerStart.Type(">_crafterModuleListParent/_crafterModuleListItemPrefab(Clone)#1");
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(panel, "_craftButton").interactable);
            PlayerStart.Type(">_amountSlider/_slider", "<RightArrow>", ">_craftButton");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, second, 1).ContentMaterialAmount == 2);
            panel = opened(bench);
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(panel, "_craftButton").interactable);
            PlayerStart.Type(">_amountSlider/_slider", "<RightArrow>", "<RightArrow>");
            Assert.Equal("1", Fields.Get<TMPro.TMP_Text>(Fields.Get<SettingSlider>(panel, "_amountSlider"), "_valueText").text);
            PlayerStart.Type(">_outputInventory/_inventorySlotPrefab(Clone)");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, bench, 1).ContentMaterialAmount == 0);
            PlayerStart.Type(">InventoryPanel(Clone)/_inventoryBag/InventorySlot(Clone)#3");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, player, 2).ContentMaterialAmount == 4);
            Assert.Equal(4, WorldObjectJobTests.Slot(session, player, 0).ContentMaterialAmount);
            // Emptied, the output takes five again: the slider goes up to the two cases the four wood make. The second
            // workbench's two cases are carried to the inventory bar too.
            PlayerStart.Type(">_amountSlider/_slider", "<RightArrow>", "<RightArrow>", "<RightArrow>", "<RightArrow>");
            Assert.Equal("2", Fields.Get<TMPro.TMP_Text>(Fields.Get<SettingSlider>(panel, "_amountSlider"), "_valueText").text);
            opened(second);
            PlayerStart.Type(">_outputInventory/_inventorySlotPrefab(Clone)");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, second, 1).ContentMaterialAmount == 0);
            PlayerStart.Type(">InventoryPanel(Clone)/_inventoryBag/InventorySlot(Clone)#4");
            PlayerStart.RunUntil(() => WorldObjectJobTests.Slot(session, player, 3).ContentMaterialAmount == 2);
            WorldObjectJobTests.Place(_server, session, 1, "Designer", "5.9,10.5");
            WorldObjectJobTests.Place(_server, session, 1, "Assembly", "9.9,10.5");

            // A click on the desk opens the designer; a new blueprint for the toy car comes from the server in design,
            // its grid in edit.
            PlayerStart.Type("@6,10.5", "@6,10.5 click");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<BlueprintDesigner>() != null);
            PlayerStart.Type(">_blueprintList/_newButton", ">_productTypeList/_contentRect/Toy Car", ">_blueprintCreationArea/_createButton");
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
            // Its copy, picked in the list, renamed and finished too, is a second toy car in production.
            PlayerStart.Type(">_blueprintList/_duplicateButton");
            PlayerStart.RunUntil(() => session.StateSync.GetStatesOfType(StateType.BlueprintDefinition).States.Count == 2);
            uint copy = session.StateSync.GetStatesOfType(StateType.BlueprintDefinition).States.Keys.Single(key => key != blueprint);
            PlayerStart.Type(">_blueprintList/_content/Racer#2");
            PlayerStart.RunUntil(() => Fields.Get<BlueprintDesigner.IControl>(designer, "_control").GetCurrentBlueprint().ID == copy);
            PlayerStart.Type(">_blueprintNamingArea/_nameInput", "Rocket");
            PlayerStart.RunUntil(() => Definition(session, copy).Name == "Rocket"
                && Fields.Get<GUIButton>(Fields.Get<FinishDesignChecklist>(designer, "_finishChecklist"), "_finishButton").interactable);
            PlayerStart.Type(">_finishChecklist/_finishButton");
            PlayerStart.RunUntil(() => Definition(session, copy).Phase == engineflats.BlueprintDefinitionPhase.ProductionPhase);

            // The assembly table lists them: the first selected, two are assembled from four wooden cases, and once the time
            // is up the table is idle and the player holds two products of it; then one of the copy from the other two.
            uint table = session.StateSync.GetStatesOfType(StateType.Assembly).States.Keys.Single();
            Func<engineflats.AssemblyState> assembly = () => engineflats.AssemblyState.GetRootAsAssemblyState(session.StateSync.GetStateOfObject(table, StateType.Assembly));
            PlayerStart.Type("@10,10.5 click");
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<AssemblyPanel>() != null);
            PlayerStart.Type(">m_Content/_blueprintItemViewPrefab(Clone)#1");
            PlayerStart.RunUntil(() => assembly().CurrentBlueprint == blueprint);
            PlayerStart.RunUntil(() => Fields.Get<GUIButton>(UnityEngine.Object.FindObjectOfType<AssemblyPanel>(), "_assembleButton").interactable);
            // The idle table's button shows the two products' time (a second each).
            PlayerStart.Type(">AssemblyPanel(Clone)/_amountSlider/_slider", "<RightArrow>");
            Assert.EndsWith(">02s", Fields.Get<TMPro.TextMeshProUGUI>(UnityEngine.Object.FindObjectOfType<AssemblyPanel>(), "_assembleTimeButtonLabel").text);
            PlayerStart.Type(">_assembleButton");
            Func<uint, int[]> held = of => Enumerable.Range(0, 8).Where(i => session.StateSync.TryGetStateOfObject(WorldObjectJobTests.Slot(session, player, i).ContentEntity, StateType.Product, out var product)
                && engineflats.ProductState.GetRootAsProductState(product).BlueprintID == of).ToArray();
            PlayerStart.RunUntil(() => assembly().CurrentMode == engineflats.AssemblyMode.Idle && held(blueprint).Length == 2);
            PlayerStart.Type(">m_Content/_blueprintItemViewPrefab(Clone)#2");
            PlayerStart.RunUntil(() => assembly().CurrentBlueprint == copy && Fields.Get<GUIButton>(UnityEngine.Object.FindObjectOfType<AssemblyPanel>(), "_assembleButton").interactable);
            PlayerStart.Type(">_assembleButton");
            PlayerStart.RunUntil(() => assembly().CurrentMode == engineflats.AssemblyMode.Idle && held(copy).Length == 1);

            // The market window lists them among the company's products, the first at the market's 120; five percent off on
            // its price slider (a 76th of a percent a key) is its price when the window is opened again.
            PlayerStart.Type("<Escape>", ">ButtonOpenMarketWindow");
            var products = Fields.Get<GUIList<ProductSelectionItem>>(UnityEngine.Object.FindObjectOfType<MarketPanel>(), "_productList");
            PlayerStart.RunUntil(() => products.Count == 2 && products[0].CustomID == blueprint);
            Func<string> price = () => Fields.Get<TMPro.TextMeshProUGUI>(UnityEngine.Object.FindObjectOfType<MarketPanel_ProductOverview>(), "_marketPrice").text;
            PlayerStart.RunUntil(() => price() == 120.ToMonetaryString());
            PlayerStart.Type(new[] { ">_priceAdjustment/_slider" }.Concat(Enumerable.Repeat("<LeftArrow>", 380)).ToArray());
            PlayerStart.RunUntil(() => engineflats.ProductMarketPriceState.GetRootAsProductMarketPriceState(session.StateSync.GetStateOfObject(blueprint, StateType.ProductMarketPriceStateType)).PriceFactor == 0.95f);
            PlayerStart.Type("<Escape>", ">ButtonOpenMarketWindow");
            PlayerStart.RunUntil(() => price() == 114.ToMonetaryString());

            // The three put on the pallet, switched to selling at its tab, are sold on its next sell day, the two for that
            // price and the copy's for 120: the account gets 348, which the balance window shows as this month's revenue,
            // and the success dossier the first sale's points.
            Func<long> balance = () => engineflats.AccountState.GetRootAsAccountState(session.StateSync.GetStateOfObject(session.Player.CompanyID, StateType.Account)).Balance;
            long before = balance();
            PlayerStart.Type("<Escape>", "@6.5,6.5 click");
            PlayerStart.RunUntil(() => (session.IDManager.GetObject(player).transform.position - new UnityEngine.Vector3(6.5f, 0f, 6.5f)).magnitude < 0.1f);
            WorldObjectJobTests.Clicked(session, pallet);
            PlayerStart.RunUntil(() => UnityEngine.Object.FindObjectOfType<CommercePanel>() != null);
            foreach (int slot in held(blueprint).Concat(held(copy)))
            {
                PlayerStart.Type(">InventoryPanel(Clone)/_inventoryBag/InventorySlot(Clone)#" + (slot + 1));
                PlayerStart.RunUntil(() => !held(blueprint).Concat(held(copy)).Contains(slot));
                PlayerStart.Type(">CommercePanel(Clone)/_inventory/InventorySlot(Clone)#" + (slot + 1));
                PlayerStart.RunUntil(() => engineflats.PlayerHandState.GetRootAsPlayerHandState(session.StateSync.GetStateOfObject(player, StateType.PlayerHandState)).Slot.Value.ContentType
                    == engineflats.InventorySlotContentType.Empty);
            }
            PlayerStart.Type(">_buyTabs/SellTab");
            PlayerStart.RunUntil(() => session.StateSync.HasObjectState(pallet, StateType.SellTimeStateType));
            PlayerStart.RunUntil(() => balance() == before + 348);
            PlayerStart.Type("<Escape>", ">ButtonOpenBalanceWindow");
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TMP_Text>(Fields.Get<BalanceQuarterCashflowWidget>(UnityEngine.Object.FindObjectOfType<BalancePanel>(), "_cashFlowCurrent"), "_totalRevenue").text
                == 348.ToMonetaryString());
            PlayerStart.Type("<Escape>", ">ButtonOpenSuccessWindow");
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TMP_Text>(UnityEngine.Object.FindObjectOfType<SuccessDossier>(), "_totalSuccessPoints").text == "10");
            // The market window opened again shows the two sold and their revenue; its graph's one bar, the week's, the
            // share of that week's toy cars (two of three), and on the units' toggle the units; the copy's, its one of three.
            PlayerStart.Type("<Escape>", ">ButtonOpenMarketWindow");
            var overview = UnityEngine.Object.FindObjectOfType<MarketPanel_ProductOverview>();
            PlayerStart.RunUntil(() => Fields.Get<TMPro.TextMeshProUGUI>(overview, "_soldUnits").text == "2" && Fields.Get<TMPro.TextMeshProUGUI>(overview, "_revenue").text == 228.ToMonetaryString());
            var bars = Fields.Get<MarketGraphBar[]>(Fields.Get<MarketPanel_ProductGraph>(overview, "_productGraph"), "_marketGraphBars");
            Func<string> shown = () => string.Join(" ", bars.Select(bar => Fields.Get<TMPro.TextMeshProUGUI>(bar, "_valueLabel").text).Where(value => !value.StartsWith("0")));
            PlayerStart.RunUntil(() => shown() == "66%");
            PlayerStart.Type(">_graph1Toggle");
            PlayerStart.RunUntil(() => shown() == "2");
            PlayerStart.Type(">_productSelectionItemPrefab(Clone)#2");
            PlayerStart.RunUntil(() => shown() == "1");
            PlayerStart.Type(">_graph2Toggle");
            PlayerStart.RunUntil(() => shown() == "33%");
        }
    }
}
