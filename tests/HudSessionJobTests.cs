using System;
using System.IO;
using System.Linq;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GoodCompanion;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// Jobs of the main game as the player does them in a local session from the start; the backend stand-in's
    /// world holds the objects and the recording server keeps what the client sends.
    /// </summary>
    [Collection("Engine")]
    public class HudSessionJobTests : PlayerRun
    {
        private SessionManager Playing()
        {
            // The way in is main menu, then the disclaimer dismissed, then the main game; the root
            // is kept in _root.
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            return PlayerStart.ToMainGame(_root);
        }

        /// <summary>
        /// The game data's buildables the jobs build: a trash can, a sampling station, an assembly table.
        /// </summary>
        private const ushort TrashCanBuildable = 105, SamplingStationBuildable = 104, AssemblyTableBuildable = 102;

        /// <summary>
        /// What the player's build of the buildable on the tile makes in the world.
        /// </summary>
        private uint Built(SessionManager session, ushort buildable, short x, short y)
        {
            // Builds as the player on tile (x, y) and returns the new object's ID; the client
            // learns of it only through the world's later updates.
            return _game.World.Build(session.Player.ID, x, y, 0, buildable);
        }

        [Fact]
        public void ALeftClickOnAnObjectInReachOpensItsPanelAndOnOneOutOfReachWalksThereAndOpensIt()
        {
            SessionManager session = Playing();
            // The near bin at (1, 1) is in reach of the player's start; the far one at (6, 6) is
            // not.
            uint near = Built(session, TrashCanBuildable, 1, 1);
            uint far = Built(session, TrashCanBuildable, 6, 6);
            // Waits until the client knows the far bin's interactable tiles, after which both bins
            // can be clicked.
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(far) != null);
            GameObject bin = session.IDManager.GetObject(near);

            // Clicks the middle of the near bin's tile.
            PlayerStart.Type("@1.5,1.5 click");
            InteractionWindow window = session.WindowManager.GetInteractionWindow(bin.transform);
            Assert.NotNull(window);
            Assert.NotNull(window.GetComponentInChildren<TrashCanPanel>());
            // Opening an object in reach sends no walk request.
            Assert.Empty(_server.Messages(GalroLio.Backend.MessageType.WalkToInteractableMessage));

            PlayerStart.Type("@6.5,6.5 click");
            // Single shows that exactly one walk request was sent, the one for the far bin.
            var walk = engineflats.UIntAndByteMessage.GetRootAsUIntAndByteMessage(_server.Messages(GalroLio.Backend.MessageType.WalkToInteractableMessage).Single());
            Assert.Equal(far, walk.UintData);
            Assert.Equal(0, walk.ByteData);
            // The far bin's window stays closed until the world has moved the player next to it.
            Assert.Null(session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(far).transform));

            // The world puts the player on the far bin's tile and has the client open it.
            PlayerStart.RunUntil(() => session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(far).transform) != null);
            // x and z are the ground plane; 6.5 is the middle of tile 6.
            Assert.Equal((6.5f, 6.5f), (session.Player.Object.transform.position.x, session.Player.Object.transform.position.z));
        }

        [Fact]
        public void TheUseKeyBesideAnObjectOpensItsPanel()
        {
            SessionManager session = Playing();
            // The bin stands at (-1, 0), right beside the player's start.
            uint bin = Built(session, TrashCanBuildable, -1, 0);
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(bin) != null);

            // The use key alone opens the adjacent bin's panel, with no click.
            PlayerStart.Type("<E>");
            Assert.NotNull(session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(bin).transform).GetComponentInChildren<TrashCanPanel>());
        }

        [Fact]
        public void AClickOnTheGroundWalksThePlayerToItsTile()
        {
            SessionManager session = Playing();

            PlayerStart.Type("@2.5,3.5 click");
            PlayerStart.RunUntil(() => _server.Messages(GalroLio.Backend.MessageType.WalkToPositionMessage).Count == 1);
            var walk = engineflats.WalkToPositionMessage.GetRootAsWalkToPositionMessage(_server.Messages(GalroLio.Backend.MessageType.WalkToPositionMessage)[0]);
            // A click at (2.5, 3.5) sends tile (2, 3), the whole-number part of the clicked point.
            Assert.Equal((2, 3), ((int)walk.Target.Value.X, (int)walk.Target.Value.Y));
            // The world's movable state puts the player in the middle of that tile, along x/z.
            Transform body = session.Player.Object.transform;
            PlayerStart.RunUntil(() => body.position.x == 2.5f);
            Assert.Equal(3.5f, body.position.z);
        }

        [Fact]
        public void AnObjectInTheHandIsPreviewedAndPutDownWhereTheWorldIsClicked()
        {
            SessionManager session = Playing();
            World world = _game.World;
            // A new entity with the "crate" look is put into the player's hand as Entity content.
            // Both are published, so the client has the crate before it sees it in the hand.
            uint crate = world.NewEntity();
            world.SetState(crate, StateType.ObjectLook, Table(b => engineflats.ObjectLookState.CreateObjectLookState(b, b.CreateString("crate"), true)));
            world.SetState(session.Player.ID, StateType.PlayerHandState, Table(b => engineflats.PlayerHandState.CreatePlayerHandState(b,
                engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Entity, 0, 0, crate))));
            world.Publish(crate);
            world.Publish(session.Player.ID, StateType.PlayerHandState);
            InteractionStateManager interaction = session.GameState.MainGame.InteractionState;
            // The client switches to the placement state once its hand holds an entity.
            PlayerStart.RunUntil(() => interaction.States.Current == interaction.ObjectPlacement);
            GameObject preview = Fields.Get<GameObject>(Fields.Get<PlacementInteraction>(interaction.ObjectPlacement, "_placementInteraction"), "_placementRepresentation");
            // The preview's first child is the crate's model instance.
            Assert.Equal("Model(Clone)", preview.transform.GetChild(0).name);

            // The preview follows the mouse to its tile; a click there puts it down.
            PlayerStart.Type("@2.5,3.5");
            // The preview stands at the hovered ground point, with y 0.
            Assert.Equal(new Vector3(2.5f, 0f, 3.5f), preview.transform.position);
            PlayerStart.Type("@2.5,3.5 click");
            PlayerStart.RunUntil(() => _server.Messages(GalroLio.Backend.MessageType.PutDownMessage).Count == 1);
            // The put-down request names the crate, the tile (2, 3) and rotation 0.
            var putDown = engineflats.ObjectWithTileTransform.GetRootAsObjectWithTileTransform(_server.Messages(GalroLio.Backend.MessageType.PutDownMessage)[0]);
            Assert.Equal(crate, putDown.ObjectID);
            Assert.Equal(2, putDown.TilePos.Value.X);
            Assert.Equal(3, putDown.TilePos.Value.Y);
            Assert.Equal(0, putDown.Rotation);

            // The world puts the crate on that tile and empties the hand, which ends the placement.
            PlayerStart.RunUntil(() => interaction.States.Current != interaction.ObjectPlacement);
            // The crate's synced TileTransform now lies on the clicked tile.
            var tile = engineflats.TileTransformState.GetRootAsTileTransformState(session.StateSync.GetStateOfObject(crate, StateType.TileTransform)).Position.Value;
            Assert.Equal((2, 3), ((int)tile.X, (int)tile.Y));
        }

        [Fact]
        public void AClickOnASamplingStationShowsTheSampleableModulesTheAllowedOnesAndTheRunningSampling()
        {
            SessionManager session = Playing();
            // Sampling the wooden case (module 1, the only one of the game data yielding research data).
            // A wooden case (material 4) in the player's inventory, the station allowed to sample it, sampling it.
            _game.World.SetState(session.Player.ID, StateType.Inventory, Table(b => engineflats.InventoryState.CreateInventoryState(b,
                engineflats.InventoryState.CreateSlotsVector(b, new[] { engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Material, 4, 1) }))));
            // The station is built at (1, 1), module 1 is allowed on it and the player starts
            // sampling it, all directly in the world.
            uint station = Built(session, SamplingStationBuildable, 1, 1);
            _game.World.AllowSampling(station, 1, true);
            _game.World.StartSampling(session.Player.ID, station, 1, 1);
            // TryGetStateOfObject is used because the station's sampling state may not be synced
            // yet when the wait starts; the wait also needs the station's tiles so it can be
            // clicked.
            PlayerStart.RunUntil(() => session.InteractableTilesManager.GetInteractableTiles(station) != null && session.StateSync.TryGetStateOfObject(station, StateType.SamplingStationStateType, out var sampling)
                && engineflats.SamplingStationState.GetRootAsSamplingStationState(sampling).CurrentMode == engineflats.SamplingStationMode.Sampling);

            PlayerStart.Type("@1.5,1.5 click");
            var panel = session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(station).transform).GetComponentInChildren<SamplingPanel>();
            var modules = Fields.Get<GUIList<ModuleSamplingListItem>>(panel, "_moduleList");
            // Only module 1 is listed as sampleable, and it is marked allowed.
            Assert.Equal(1, modules.Count);
            Assert.Equal(1, modules[0].Module.ID);
            Assert.True(modules[0].AllowedForSampling);
            Assert.StartsWith("1/5 ", Fields.Get<TMPro.TMP_Text>(panel, "_allowedModulesIndicatorLabel").text);
            // While sampling runs, the sample button is hidden and the progress shows.
            Assert.False(Fields.Get<GUIButton>(panel, "_sampleButton").gameObject.activeSelf);
            Assert.True(Fields.Get<GameObject>(panel, "_samplingProgress").activeSelf);
        }

        /// <summary>
        /// The world's UI gating: the sections the player has unlocked, one bit each.
        /// </summary>
        private void Gate(UIGatingManager.State unlocked)
        {
            // The section flags are cast to one byte and published as the global object's gating
            // state; sections whose bit is not set lose their buttons.
            _game.World.SetState(World.GlobalObject, StateType.UIGatingStateType, Table(b => engineflats.ByteMessage.CreateByteMessage(b, (byte)unlocked)));
            _game.World.Publish(World.GlobalObject, StateType.UIGatingStateType);
        }

        [Fact]
        public void TheBackendsUIGatingShowsOnlyTheUnlockedSectionsButtonsAndUnlocksMoreLater()
        {
            SessionManager session = Playing();
            var modebar = Object.FindObjectOfType<Modebar>();
            GameObject research = Fields.Get<GameObject>(Object.FindObjectOfType<ResearchButton>(), "_elements");
            GameObject market = Fields.Get<GameObject>(Object.FindObjectOfType<MarketButton>(), "_elements");
            // Research and market hide their _elements child, while logistics hides its whole
            // button object.
            GameObject logistics = Fields.Get<GUIButton>(modebar, "_logisticsButton").gameObject;
            // The world starts with every section unlocked.
            Assert.True(research.activeSelf && market.activeSelf && logistics.activeSelf);

            // Only construction and research are unlocked, so market, logistics and employees are
            // hidden while construction and research stay.
            Gate(UIGatingManager.State.Construction | UIGatingManager.State.Research);
            PlayerStart.RunUntil(() => !market.activeSelf);
            Assert.True(research.activeSelf);
            Assert.True(Fields.Get<GUIButton>(modebar, "_constructionButton").gameObject.activeSelf);
            Assert.False(logistics.activeSelf);
            Assert.False(Fields.Get<GUIButton>(modebar, "_employeesButton").gameObject.activeSelf);

            // Adding market and logistics brings their buttons back; the wait on market lets the
            // new state arrive before logistics is checked.
            Gate(UIGatingManager.State.Construction | UIGatingManager.State.Research | UIGatingManager.State.Market | UIGatingManager.State.Logistics);
            PlayerStart.RunUntil(() => market.activeSelf);
            Assert.True(logistics.activeSelf);
            Assert.True(research.activeSelf);
        }

        [Fact]
        public void TheMusicPlayerShowsTheSessionsSongAndPausesSkipsAndShufflesIt()
        {
            Playing();
            var playlist = DarkTonic.MasterAudio.MasterAudio.Instance.GetComponent<DarkTonic.MasterAudio.PlaylistController>();

            PlayerStart.Type(">ButtonOpenMusicPlayer");
            var panel = Object.FindObjectOfType<MusicplayerPanel>();
            var bar = Fields.Get<ProgressBar>(panel, "MusicProgressBar");
            var label = Fields.Get<TMPro.TMP_Text>(bar, "_label");
            var time = Fields.Get<TMPro.TMP_Text>(bar, "_progressText");
            string playing = playlist.CurrentPlaylistClip.name;
            Assert.Equal(playing, label.text);
            // The session plays one of two songs: "Factory Floor" at 3:00, or the other at 2:30.
            // The time text ends with " / " and the song's length.
            string length = playing == "Factory Floor" ? "3:00" : "2:30";
            Assert.EndsWith(" / " + length, time.text);

            // Paused, the time stands; played again, it goes on.
            PlayerStart.Type(">ButtonPlayPause");
            Assert.Equal(DarkTonic.MasterAudio.PlaylistController.PlaylistStates.Paused, playlist.PlaylistState);
            string paused = time.text;
            // 150 frames of 1/60 s are 2.5 s of engine time, yet the time text does not move while
            // paused.
            for (int i = 0; i < 150; i++)
            {
                EngineHost.RunFrame(1f / 60f);
            }
            Assert.Equal(paused, time.text);
            PlayerStart.Type(">ButtonPlayPause");
            Assert.Equal(DarkTonic.MasterAudio.PlaylistController.PlaylistStates.Playing, playlist.PlaylistState);
            PlayerStart.RunUntil(() => time.text != paused);

            // Skip plays the other song.
            PlayerStart.Type(">ButtonSkip");
            // Skip switches to the other of the two songs.
            string next = playing == "Factory Floor" ? "Night Shift" : "Factory Floor";
            Assert.Equal(next, playlist.CurrentPlaylistClip.name);
            Assert.Equal(next, label.text);
            Assert.EndsWith(" / " + (next == "Factory Floor" ? "3:00" : "2:30"), time.text);

            PlayerStart.Type(">ToggleShuffle");
            Assert.True(playlist.isShuffle);

            // A click a quarter along the bar seeks a quarter into the song; on the UI, it walks the player nowhere.
            PlayerStart.Type(">MusicProgressBar 0.25,0.5");
            // The seek lands a quarter into the clip; both values are rounded to whole seconds
            // before they are compared.
            Assert.Equal(playlist.CurrentPlaylistClip.length / 4, playlist.CurrentPlaylistSource.time, 0);
            // The click fell on the UI, so no walk request was sent.
            Assert.Empty(_server.Messages(MessageType.WalkToPositionMessage));
        }

        [Fact]
        public void TheManualButtonOpensTheHandbookWithTheWorldsUnlockedPagesPausingTheGame()
        {
            SessionManager session = Playing();
            var manual = Object.FindObjectOfType<ManualButton>();
            // The world unlocks the handbook's two pages from the start, which marks no page as new.
            Assert.Equal(new byte[] { 0, 1 }, session.GoodCompanion.GetUnlockedIndices());
            var content = Fields.Get<GoodCompanionLayout>(Fields.Get<GoodCompanionDisplayer>(session.GoodCompanion, "_displayer"), "ContentParent");
            // Gathers the texts of all TMP labels under the handbook's content parent.
            string[] Texts() => content.GetComponentsInChildren<TMPro.TMP_Text>().Select(text => text.text).ToArray();

            // It opens on the first page's text; the second page shows its header and text; no new page was read.
            PlayerStart.Type(">ButtonOpenManualWindow");
            Assert.True(session.GoodCompanion.IsOpen);
            Assert.True(session.GoodCompanion.gameObject.activeSelf);
            PlayerStart.RunUntil(() => Texts().SequenceEqual(new[] { "Build workbenches, craft modules and sell products." }));
            // Clicks the second page item.
            PlayerStart.Type(">PageItemPrefab(Clone)#2");
            // The page's content fills in over frames, so the wait runs until its two texts are
            // there.
            PlayerStart.RunUntil(() => Texts().Length == 2);
            Assert.Equal(new[] { "Building", "Open the construction panel, pick a building and click where it should stand." }, Texts());
            // Both pages were unlocked from the start, so none counts as new.
            Assert.Equal(0, manual.NewPageCount);
            PlayerStart.Type(">ButtonOpenManualWindow");
            Assert.False(session.GoodCompanion.gameObject.activeSelf);
            // Open pauses the game, closing runs it again.
            PlayerStart.RunUntil(() => _server.Messages(GalroLio.Backend.MessageType.SetTimescaleMessage).Count == 2);
            // Two timescale messages, one byte each: 0 when the handbook opened, 1 when it closed.
            Assert.Equal(new byte[] { 0, 1 }, _server.Messages(GalroLio.Backend.MessageType.SetTimescaleMessage).Select(message => message.Get(0)));
        }

        [Fact]
        public void AnAssemblyStationListsTheCompanysProductionBlueprintsAndStartsAndCancelsTheChosenOne()
        {
            SessionManager session = Playing();
            World world = _game.World;
            // The toy car product is 1 and the motor module is 2.
            const ushort ToyCar = 1;
            const byte Motor = 2;
            // The toy car's market; a toy car with a motor in production, another still in design.
            uint market = world.NewEntity();
            // A market segment for the toy car with its expectations, published, so the car has a
            // market.
            world.SetState(market, StateType.MarketSegmentStateType, Table(b => engineflats.MarketSegmentState.CreateMarketSegmentState(b,
                engineflats.MarketSegmentType.BasicProduct, ToyCar, 10, 100)));
            world.SetState(market, StateType.MarketSegmentExpectationsStateType, Table(b => engineflats.MarketSegmentExpectationsState.CreateMarketSegmentExpectationsState(b, 40)));
            world.Publish(market);
            uint car = world.NewBlueprint(session.Player.ID, ToyCar);
            // The grid module struct as laid out: the motor's ID, at (1, 1), not rotated.
            world.PlaceBlueprintModule(car, new engineflats.BlueprintGridModule().__assign(0, new ByteBuffer(new byte[] { Motor, 0, 1, 1, 0, 0 })));
            // Names the blueprint "Car" through the same message the client would send, applied as
            // if from the player.
            world.Apply(session.Player.ID, GalroLio.Backend.MessageType.SetBlueprintSettingsMessage,
                new ByteBuffer(Table(b => engineflats.SetBlueprintSettings.CreateSetBlueprintSettings(b, car, b.CreateString("Car"), 1))));
            // Moves the first blueprint on to production; the second one, made next, stays in
            // design.
            world.AdvanceBlueprint(car);
            world.NewBlueprint(session.Player.ID, ToyCar);
            // In the player's inventory a motor (material 5), a wooden case (material 4) and a free slot.
            world.SetState(session.Player.ID, StateType.Inventory, Table(b => engineflats.InventoryState.CreateInventoryState(b,
                engineflats.InventoryState.CreateSlotsVector(b, new[]
                {
                    engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Material, 5, 1),
                    engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2, default, engineflats.InventorySlotContentType.Material, 4, 1),
                    engineflats.InventorySlot.CreateInventorySlot(b, 1 | 2)
                }))));
            world.Publish(session.Player.ID, StateType.Inventory);
            // Built last, so the station's panel opens with the blueprints and the inventory
            // already in the world.
            uint station = Built(session, AssemblyTableBuildable, 1, 1);
            // Both the station's object and its interactable tiles must reach the client before it
            // can be clicked.
            PlayerStart.RunUntil(() => session.IDManager.GetObject(station) != null && session.InteractableTilesManager.GetInteractableTiles(station) != null);

            PlayerStart.Type("@1.5,1.5 click");
            var panel = session.WindowManager.GetInteractionWindow(session.IDManager.GetObject(station).transform).GetComponentInChildren<AssemblyPanel>();
            var list = Fields.Get<GUILongScrollList>(Fields.Get<BlueprintSelection>(panel, "_blueprintSelection"), "_list");
            // Only the production blueprint is listed; the one in design is left out.
            Assert.Equal(1, list.Count);
            // One frame lets the long list create its row views before a row is looked up.
            EngineHost.RunFrame(1f / 60f);
            // Picks the row view whose model is the list's only entry.
            var row = Fields.Get<UnityEngine.UI.ScrollRect>(list, "_scrollRect").content.GetComponentsInChildren<DefaultLongListItemView>().Single(view => view.Model == list[0]);
            PlayerStart.Click(row);
            var select = engineflats.SelectBlueprintAssemblyMessage.GetRootAsSelectBlueprintAssemblyMessage(_server.Messages(GalroLio.Backend.MessageType.SelectBlueprintAssemblyMessage).Single());
            // The client asks the world to make the car on this station.
            Assert.Equal((station, car), (select.AssemblyMachineID, select.BlueprintID));

            // The backend's station now assembles the car: one can be made from the inventory.
            var assemble = Fields.Get<GUIButton>(panel, "_assembleButton");
            // The assemble button becomes usable only once the world's station state has arrived
            // with the car selected.
            PlayerStart.RunUntil(() => assemble.interactable);
            PlayerStart.Click(assemble);
            PlayerStart.RunUntil(() => _server.Messages(GalroLio.Backend.MessageType.StartAssemblyMessage).Count == 1);
            var start = engineflats.UIntAndByteMessage.GetRootAsUIntAndByteMessage(_server.Messages(GalroLio.Backend.MessageType.StartAssemblyMessage)[0]);
            // The start request names the station and the byte 1.
            Assert.Equal((station, (byte)1), (start.UintData, start.ByteData));
            PlayerStart.Click(Fields.Get<GUIButton>(panel, "_cancelButton"));
            PlayerStart.RunUntil(() => _server.Messages(GalroLio.Backend.MessageType.CancelAssemblyMessage).Count == 1);
            // The cancel request carries the station's ID as a uint at offset 0.
            Assert.Equal(station, _server.Messages(GalroLio.Backend.MessageType.CancelAssemblyMessage)[0].GetUint(0));
        }
    }
}
