using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [backend-native]: the game's calls into DLLInterface, answered by libDLLInterface.so and the registered stand-in.
    /// </summary>
    [Collection("Engine")]
    public class BackendNativeTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "backend-native-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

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

        [Fact]
        public void ConstructionPanelListsThePreorderFountainOnlyWhileTheDLCIsOwned()
        {
            Backend.Register(_folder);
            EngineHost.Reset();
            // The mod's game data, with the shelf's model as the pre-order fountain's.
            GameDataManifest manifest = GameDataManifest.Deserialize(File.ReadAllText(Path.Combine(GameFolder.DataPath, "..", "Mods", "base", "gamedata", "gamedata.json")));
            manifest.ObjectLookProperties[101] = new ObjectLookPropertyManifest { ModelAssetID = "deco/bld_fountain_fish" };
            AssetCollection assets = AssetCollections.Empty();
            var session = Sessions.Initialize(new InputHandler(null), ScriptableObject.CreateInstance<GameAssetDB>(), assets, ScriptableObject.CreateInstance<GUIElementsCollection>());
            try
            {
                // What the session's start and the player's spawn set.
                typeof(SessionManager).GetProperty("GameDB").SetValue(session, GameDBCreator.CreateGameDB(assets, manifest));
                Fields.Get<Future<PlayerData>.Setter>(session, "_playerDataSetter").Set(new PlayerData(7, 3, null, 3f));

                // The status bar opens the panel with its controller.
                ConstructionPanel panel = Prefabs.Instantiate<ConstructionPanel>();
                new ConstructionPanelController(new ConstructionModeData(), panel, session.StateSync, session);
                // The player's empty inventory, then what the company can build.
                byte[] possibilities = StatePackets.Packet(
                    StatePackets.Record(7, StateType.Inventory, StatePackets.Table(builder =>
                        engineflats.InventoryState.CreateInventoryState(builder,
                            engineflats.InventoryState.CreateSlotsVector(builder, new FlatBuffers.Offset<engineflats.InventorySlot>[0])))),
                    StatePackets.Record(3, StateType.ConstructionPossibilitiesStateType, StatePackets.Table(builder =>
                        engineflats.ConstructionPossibilitiesState.CreateConstructionPossibilitiesState(builder,
                            engineflats.ConstructionPossibilitiesState.CreatePossibleBuildablesVector(builder, new ushort[] { 100, 101 })))));
                var list = Fields.Get<GUIList<ConstructionPanel_Item>>(panel, "_list");

                session.StateSync.ReceiveStateSyncPacket(possibilities);
                Assert.Equal(new ushort[] { 100 }, Listed(list));

                Backend.PreorderDLC = true;
                session.StateSync.ReceiveStateSyncPacket(possibilities);
                Assert.Equal(new ushort[] { 100, 101 }, Listed(list));
            }
            finally
            {
                Backend.PreorderDLC = false;
                session.OnTerminated();
                EngineHost.Reset();
            }
        }

        private static ushort[] Listed(GUIList<ConstructionPanel_Item> list)
        {
            return Enumerable.Range(0, list.Count).Select(i => list[i].ConstructionID).OrderBy(id => id).ToArray();
        }
    }
}
