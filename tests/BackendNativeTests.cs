using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using GalroLio;
using GalroLio.GUI;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [backend-native]: the game's calls into DLLInterface, answered by libDLLInterface.so and the registered stand-in.
    /// </summary>
    [Collection("Engine")]
    public class BackendNativeTests : PlayerRun
    {
        [Fact]
        public void ProfileHelperStoresAProfileThatIsReadBackAfterARestart()
        {
            Backend.Register(_folder);
            DLLInterface.ActivateProfile(2);
            ProfileHelper.SetValue("companyname", "Ünïcode & Co");
            ProfileHelper.SetValue("charbody", 3);
            ProfileHelper.SetValue("charlook", new ushort[] { 4, 700, 65535 });
            ProfileHelper.SetValue("petvisible", true);
            DLLInterface.SaveActiveProfile();
            DLLInterface.ActivateProfile(0);
            ProfileHelper.SetValue("companyname", "never saved");

            Backend.Register(_folder);

            Assert.True(DLLInterface.HasProfile(2));
            Assert.False(DLLInterface.HasProfile(0));
            DLLInterface.ActivateProfile(2);
            Assert.Equal("Ünïcode & Co", ProfileHelper.GetStringValue("companyname", "noname"));
            Assert.Equal(3, ProfileHelper.GetIntValue("charbody"));
            Assert.Equal(new ushort[] { 4, 700, 65535 }, ProfileHelper.GetUshortArray("charlook"));
            Assert.True(ProfileHelper.GetBoolValue("petvisible", false));
            Assert.Equal(1, ProfileHelper.GetIntValue("logobgcolor", 1));
        }

        [Fact]
        public void SavegameEnumerationListsBothSavegamesOfTheFolder()
        {
            Backend.Register(_folder);
            var saved = new DateTime(2024, 5, 17, 8, 30, 0, DateTimeKind.Utc);
            Savegames.Write("FRP_b", 12.5f, saved, new byte[] { 1, 2, 3 });
            Savegames.Write("FRP_a", 0.25f, saved.AddDays(1), new byte[0]);

            // What the main menu's freeplay list asks its controller for.
            SavegameInfo[] listed = ((MainMenu.IControl)new MainMenuController()).GetLocalSavegames();

            Assert.Equal(new[] { "FRP_a", "FRP_b" }, listed.Select(savegame => savegame.Filename));
            Assert.Equal(new[] { 0.25f, 12.5f }, listed.Select(savegame => savegame.PlaytimeDays));
            Assert.Equal(new[] { saved.AddDays(1).ToLocalTime(), saved.ToLocalTime() }, listed.Select(savegame => savegame.SaveTime));
        }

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
