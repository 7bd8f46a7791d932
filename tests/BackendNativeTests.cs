using System.Linq;
using BackendStandIn;
using GalroLio.GUI;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's calls into DLLInterface, answered by libDLLInterface.so and the registered stand-in.
    /// </summary>
    [Collection("Engine")]
    public class BackendNativeTests : PlayerRun
    {
        private const ushort Shelf = 101;

        [Fact]
        public void TheConstructionPanelListsThePreorderFountainOnlyWhileTheDLCIsOwned()
        {
            // Game data whose shelf has the pre-order fountain's model.
            ChangeGameData(data => data["ObjectLookProperties"][Shelf.ToString()]["ModelAssetID"] = "deco/bld_fountain_fish");
            _root = PlayerStart.ToMainMenu();
            PlayerStart.ToMainGame(_root);
            try
            {
                PlayerStart.Type(">_constructionButton");
                Assert.Contains((ushort)100, Listed());
                Assert.DoesNotContain(Shelf, Listed());

                // Bought: the panel opened again lists it.
                Backend.PreorderDLC = true;
                PlayerStart.Type(">_constructionButton", ">_constructionButton");
                Assert.Contains(Shelf, Listed());
            }
            finally
            {
                Backend.PreorderDLC = false;
            }
        }

        /// <summary>
        /// The buildables of the open construction panel's list, of every category.
        /// </summary>
        private static ushort[] Listed()
        {
            var list = Fields.Get<GUIList<ConstructionPanel_Item>>(Object.FindObjectOfType<ConstructionPanel>(), "_list");
            return Enumerable.Range(0, list.Count).Select(i => list[i].ConstructionID).ToArray();
        }
    }
}
