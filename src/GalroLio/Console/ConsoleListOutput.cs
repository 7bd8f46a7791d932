/*
 * Prints tables of game data to the console through the static ConsoleGUI.Output, each as an
 * Info-colored header, a dashed rule and fixed-width rows. Look parts are printed two per row.
 * Modules and blueprints are printed one per row, sorted by ID, and the blueprint rows are built
 * from the session's blueprint definition states.
 */
using FlatBuffers;
using GalroLio.Assets;
using GalroLio.GUI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalroLio.Console
{
    public class ConsoleListOutput
    {
        public void ListLookParts(GameAssetDB assetDB)
        {
            CharacterLookPart[] lookParts = assetDB.CharacterLookParts.ToArray();
            // Negative alignment left-justifies each field, e.g. the ID in 5 columns and the asset
            // ID in 30, so the two halves of every row line up.
            ConsoleGUI.Output(string.Format("{0, -5} {1, -30} {2, -5} {3, -30}", "ID", "AssetID", "ID", "AssetID"), ConsoleMsgType.Info);
            ConsoleGUI.Output("----------------------------------------------------------------------", ConsoleMsgType.Info);
            // Steps by two to pair entries; with 5 parts the rows are (0,1), (2,3) and a last row
            // holding only entry 4.
            for (int i = 0; i < lookParts.Length; i += 2)
            {
                if (i + 1 < lookParts.Length)
                {
                    ConsoleGUI.Output(string.Format("{0, -5} {1, -30} {2, -5} {3, -30}", lookParts[i].Id, lookParts[i].AssetId,
                        lookParts[i + 1].Id, lookParts[i + 1].AssetId), ConsoleMsgType.Info);
                }
                else
                {
                    ConsoleGUI.Output(string.Format("{0, -5} {1, -30}", lookParts[i].Id, lookParts[i].AssetId), ConsoleMsgType.Info);
                }
            }
        }

        /// <summary>
        /// Every module is listed when forProductsOnly is false; when it is true only the modules
        /// with grid dimensions, which alone go on a product's grid.
        /// </summary>
        public void ListModules(GameDB gameDB, bool forProductsOnly)
        {
            var moduleList = new List<Module>();
            foreach(var module in gameDB.Modules.Values)
            {
                if(!forProductsOnly || module.GridDimensions.Length > 0)
                {
                    moduleList.Add(module);
                }
            }

            // Sorted by ID so the printed order does not depend on the dictionary's enumeration
            // order.
            moduleList = moduleList.OrderBy(m => m.ID).ToList();

            ConsoleGUI.Output(string.Format("{0, -5} {1, -36} {2, -30}", "ID", "Module", "Slot"), ConsoleMsgType.Info);
            ConsoleGUI.Output("----------------------------------------------------------------------", ConsoleMsgType.Info);
            for (int i = 0; i < moduleList.Count; i++)
            {
                ConsoleGUI.Output(string.Format("{0, -5} {1, -36}", moduleList[i].ID, moduleList[i].Name), ConsoleMsgType.Info);
            }
        }

        public void ListBlueprints(SessionManager session)
        {
            var blueprintList = new List<BlueprintModel>();
            var blueprintDefs = session.StateSync.GetStatesOfType(StateType.BlueprintDefinition);
            foreach (var blueprint in blueprintDefs.States)
            {
                // Each definition state's key is passed to the model builder; the icon-free
                // builder is used because only text is printed.
                blueprintList.Add(BlueprintModelBuilder.CreateBlueprintModelNoIcon(blueprint.Key, session, session.GameDB, session.GameTimeManager));
            }

            blueprintList = blueprintList.OrderBy(m => m.ID).ToList();

            ConsoleGUI.Output(string.Format("{0, -5} {1, -36} {2, -30}", "ID", "Blueprint", "Function"), ConsoleMsgType.Info);
            ConsoleGUI.Output("----------------------------------------------------------------------", ConsoleMsgType.Info);
            for (int i = 0; i < blueprintList.Count; i++)
            {
                // The third column shows the name of the blueprint model's Type.
                ConsoleGUI.Output(string.Format("{0, -5} {1, -36} {2, -30}", blueprintList[i].ID, blueprintList[i].Name, blueprintList[i].Type.Name), ConsoleMsgType.Info);
            }
        }
    }
}
