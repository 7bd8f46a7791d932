using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;
using GalroLio.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Tests.StatePackets;
using MessageType = GalroLio.Backend.MessageType;
using InventorySlot = GalroLio.GUI.InventorySlot;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// [hud]: the in-session jobs through their panels and controllers, fed states as the backend sends them; what the
    /// client sends is kept by the backend stand-in's recording server.
    /// </summary>
    [Collection("Engine")]
    public class HudJobTests : IDisposable
    {
        private const uint Player = 7;
        private const uint Company = 3;

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "hud-jobs-" + Guid.NewGuid().ToString("N"));
        private readonly RecordingServer _server = new RecordingServer(new GameServer());
        private SessionManager _session;

        public HudJobTests()
        {
            Backend.Register(_folder);
            Backend.Server = _server;
            EngineHost.Reset();
        }

        public void Dispose()
        {
            if (_session != null)
            {
                _session.OnTerminated();
            }
            EngineHost.Reset();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A session as it is once the game data has come and the player has spawned: the mod's game data, the
        /// player's data (player 7 of company 3), the inventories and the main game's parts the panels use; the scene's
        /// GUI elements.
        /// </summary>
        private SessionManager Playing()
        {
            AssetCollection assets = AssetCollections.Empty();
            // The game's collection has a default text sprite sheet for the entries it lacks.
            assets.TextSpriteSheets.DefaultValue = ScriptableObject.CreateInstance<TMPro.TMP_SpriteAsset>();
            GUIElementsCollection guiElements = Prefabs.Collection();
            // The pause key is F9 here, the submit key Return.
            var bindings = ScriptableObject.CreateInstance<KeyBindingAsset>();
            bindings.ActionBindings.Add(new KeyBindingAsset.ActionBinding { Key = KeyCode.F9, Type = InputActionTrigger.Down, Action = InputAction.TogglePause });
            bindings.ActionBindings.Add(new KeyBindingAsset.ActionBinding { Key = KeyCode.Return, Type = InputActionTrigger.Down, Action = InputAction.Submit });
            _session = Sessions.Initialize(new InputHandler(bindings), ScriptableObject.CreateInstance<GameAssetDB>(), assets, guiElements);
            GameDataManifest manifest = GameDataManifest.Deserialize(File.ReadAllText(Path.Combine(GameFolder.DataPath, "..", "Mods", "base", "gamedata", "gamedata.json")));
            Set("GameDB", GameDBCreator.CreateGameDB(assets, manifest));
            Fields.Get<Future<PlayerData>.Setter>(_session, "_playerDataSetter").Set(new PlayerData(Player, Company, new GameObject("player"), 3f));
            var inventories = new InventoryStateManager();
            inventories.Initialize(_session, -1, -1);
            Set("InventoryStateManager", inventories);
            // The main game's parts the panels use; its own constructor also builds the world interactions, which
            // need the mouse input and the rest of the session's start.
            var mainGame = (MainGameState)RuntimeHelpers.GetUninitializedObject(typeof(MainGameState));
            var hand = new PlayerHandStateWatcher(_session.StateSync, _session.PlayerData);
            typeof(MainGameState).GetProperty("PlayerHand").SetValue(mainGame, hand);
            typeof(MainGameState).GetProperty("PlayerMovement").SetValue(mainGame, new PlayerMovement(_session));
            typeof(MainGameState).GetProperty("PlayerWatcher").SetValue(mainGame, new PlayerWatcher(_session.StateSync, _session));
            typeof(MainGameState).GetProperty("InventoryInteractions").SetValue(mainGame, new InventoryInteractions(_session, hand.Hand));
            var gameState = (GameStateManager)RuntimeHelpers.GetUninitializedObject(typeof(GameStateManager));
            gameState.MainGame = mainGame;
            Set("GameState", gameState);
            return _session;
        }

        private void Set(string property, object value)
        {
            typeof(SessionManager).GetProperty(property).SetValue(_session, value);
        }

        private byte[] Sent(MessageType type)
        {
            return _server.Received.Single(message => message.Type == type).Content;
        }

        /// <summary>
        /// The flatbuffer of each request sent of the type: request frames carry [u16 request type][u16 id] first.
        /// </summary>
        private ByteBuffer[] Requests(GalroLio.Backend.RequestType type)
        {
            return _server.Received.Where(message => message.Type == MessageType.RequestMessage && BitConverter.ToUInt16(message.Content, 0) == (ushort)type)
                .Select(message => new ByteBuffer(message.Content.Skip(4).ToArray())).ToArray();
        }

        /// <summary>
        /// An inventory state: each slot holds the given amount of the material, or is empty for material 0.
        /// </summary>
        private static byte[] Inventory(params (ushort Material, ushort Amount)[] slots)
        {
            return Table(b => engineflats.InventoryState.CreateInventoryState(b, engineflats.InventoryState.CreateSlotsVector(b,
                slots.Select(slot => engineflats.InventorySlot.CreateInventorySlot(b, 0, default(VectorOffset),
                    slot.Material == 0 ? engineflats.InventorySlotContentType.Empty : engineflats.InventorySlotContentType.Material, slot.Material, slot.Amount)).ToArray())));
        }

        private static byte[] Crafter(ushort selected, engineflats.CrafterMode mode, float start, float duration)
        {
            // The workbench makes the wooden case (module 1, 5 s) and the motor (module 2, 8 s).
            return Table(b =>
            {
                engineflats.CrafterState.StartPossibleModulesVector(b, 2);
                engineflats.ModuleCraftingDuration.CreateModuleCraftingDuration(b, 2, 8f, 1);
                engineflats.ModuleCraftingDuration.CreateModuleCraftingDuration(b, 1, 5f, 1);
                return engineflats.CrafterState.CreateCrafterState(b, selected, start, duration, mode, b.EndVector());
            });
        }

        [Fact]
        public void TheCrafterPanelShowsTheCraftersModulesAndStartsAndStopsCraftingTheChosenAmount()
        {
            var session = Playing();
            // The player holds 5 wood, enough for two wooden cases (2 wood each).
            byte[] capabilities = Table(b =>
            {
                engineflats.CraftingCapabilitiesState.StartCanCraftModuleTypesVector(b, 1);
                engineflats.ModuleAmount.CreateModuleAmount(b, 1, 2);
                return engineflats.CraftingCapabilitiesState.CreateCraftingCapabilitiesState(b, b.EndVector());
            });
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Player, StateType.Inventory, Inventory((1, 5), (0, 0))),
                Record(Player, StateType.CraftingCapabilitiesStateType, capabilities),
                Record(20, StateType.Crafter, Crafter(1, engineflats.CrafterMode.Idle, 0f, 0f))));

            var panel = Prefabs.Instantiate<CrafterPanel>();
            new CrafterPanelController().Initialize(panel, 20, session.TimeManager, session.AssetDB, session.GameDB, session.MsgSender, session.StateSync,
                session.GameState.MainGame.PlayerWatcher, session.GameState.MainGame.InventoryInteractions, session);

            Assert.Equal(2, Fields.Get<GUIList<CrafterModuleListItem>>(panel, "_crafterModuleList").Count);
            var craft = Fields.Get<GUIButton>(panel, "_craftButton");
            var amount = Fields.Get<SettingSlider>(panel, "_amountSlider");
            Assert.True(craft.interactable);
            amount.SetSliderValue(2);
            Buttons.Click(craft);

            var start = engineflats.UIntAndByteMessage.GetRootAsUIntAndByteMessage(new ByteBuffer(Sent(MessageType.StartCraftingMessage)));
            Assert.Equal(20u, start.UintData);
            Assert.Equal(2, start.ByteData);

            // While it crafts, the panel shows the progress instead of the start button; cancelling stops it.
            session.StateSync.ReceiveStateSyncPacket(Record(20, StateType.Crafter, Crafter(1, engineflats.CrafterMode.Crafting, 1f, 10f)));
            Assert.False(craft.gameObject.activeSelf);
            Assert.True(Fields.Get<GameObject>(panel, "_craftingProgress").activeSelf);
            Buttons.Click(Fields.Get<GUIButton>(panel, "_cancelCraftingButton"));
            Assert.Equal(20u, BitConverter.ToUInt32(Sent(MessageType.StopCraftingMessage), 0));
        }
    
        private static void Click(InventorySlot slot, PointerEventData.InputButton button)
        {
            ((IPointerClickHandler)slot).OnPointerClick(new PointerEventData(EventSystem.current) { button = button });
        }

        private static byte[] Hand(ushort material, ushort amount)
        {
            return Table(b => engineflats.PlayerHandState.CreatePlayerHandState(b, engineflats.InventorySlot.CreateInventorySlot(b, 0, default(VectorOffset),
                material == 0 ? engineflats.InventorySlotContentType.Empty : engineflats.InventorySlotContentType.Material, material, amount)));
        }

        [Fact]
        public void TheInventoryPanelShowsTheObjectsSlotsAndAClickTakesTheStackIntoTheHand()
        {
            var session = Playing();
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Player, StateType.Inventory, Inventory((0, 0))),
                Record(30, StateType.Inventory, Inventory((1, 4), (0, 0), (4, 1)))));

            var panel = Prefabs.Instantiate<InventoryPanel>();
            new InventoryPanelController().Initialize(panel, 30, session.GameState.MainGame.InventoryInteractions, session);

            var slots = Fields.Get<InventoryBag>(panel, "_inventoryBag").ToArray();
            // A single item shows no amount.
            Assert.Equal(new[] { "4", "", "" }, slots.Select(slot => Fields.Get<TMPro.TextMeshProUGUI>(slot, "_amountText").text));
            Click(slots[0], PointerEventData.InputButton.Left);

            var take = engineflats.HandSlotTransferMessage.GetRootAsHandSlotTransferMessage(Requests(GalroLio.Backend.RequestType.PutIntoHandSlotRequest).Single());
            Assert.Equal(30u, take.InventoryEntity);
            Assert.Equal(0, take.Slot);
            Assert.Equal(4, take.Amount);
        }
    
        [Fact]
        public void ASlotClickPutsTheHandsStackDownOrSwapsItAndWithAnEmptyHandARightClickMovesTheStackToTheOtherOpenInventory()
        {
            var session = Playing();
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(Player, StateType.PlayerHandState, Hand(1, 3)),
                Record(30, StateType.Inventory, Inventory((1, 4), (0, 0), (4, 1))),
                Record(31, StateType.Inventory, Inventory((0, 0)))));
            var inventories = session.GameState.MainGame.InventoryInteractions;
            var chest = Prefabs.Instantiate<InventoryPanel>();
            new InventoryPanelController().Initialize(chest, 31, inventories, session);
            var shelf = Prefabs.Instantiate<InventoryPanel>();
            new InventoryPanelController().Initialize(shelf, 30, inventories, session);
            var slots = Fields.Get<InventoryBag>(shelf, "_inventoryBag").ToArray();

            // The hand holds 3 wood: an empty slot and a slot of wood take them, another material swaps with them.
            Click(slots[1], PointerEventData.InputButton.Left);
            Click(slots[0], PointerEventData.InputButton.Left);
            Click(slots[2], PointerEventData.InputButton.Left);
            var put = Requests(GalroLio.Backend.RequestType.TakeFromHandSlotRequest).Select(engineflats.HandSlotTransferMessage.GetRootAsHandSlotTransferMessage);
            Assert.Equal(new[] { (30u, (ushort)1, (ushort)3), (30u, (ushort)0, (ushort)3) }, put.Select(request => (request.InventoryEntity, request.Slot, request.Amount)));
            var swap = engineflats.HandSlotTransferMessage.GetRootAsHandSlotTransferMessage(Requests(GalroLio.Backend.RequestType.SwapWithHandSlotRequest).Single());
            Assert.Equal((30u, (ushort)2), (swap.InventoryEntity, swap.Slot));

            // With the hand empty, an empty slot sends nothing and a right click moves the whole stack (amount 0) to the chest.
            session.StateSync.ReceiveStateSyncPacket(Record(Player, StateType.PlayerHandState, Hand(0, 0)));
            int sent = _server.Received.Count;
            Click(slots[1], PointerEventData.InputButton.Left);
            Assert.Equal(sent, _server.Received.Count);
            Click(slots[0], PointerEventData.InputButton.Right);
            var auto = engineflats.InventoryAutoTransferRequest.GetRootAsInventoryAutoTransferRequest(Requests(GalroLio.Backend.RequestType.InventoryAutoTransferRequest).Single());
            Assert.Equal((30u, (ushort)0, (ushort)0), (auto.FromEntityID, auto.FromSlot, auto.Amount));
            Assert.Equal(new uint[] { 31 }, Enumerable.Range(0, auto.ToEntitiesLength).Select(i => auto.ToEntities(i)));
        }
    
        private static byte[] Notification(string text, string replacement, engineflats.NotificationFlags flags, float time)
        {
            return Table(b =>
            {
                StringOffset identifier = b.CreateString(text);
                VectorOffset replacements = engineflats.NotificationState.CreateReplacementParametersVector(b, new[] { b.CreateString(replacement) });
                return engineflats.NotificationState.CreateNotificationState(b, identifier, replacements, engineflats.NotificationType.None, default(StringOffset), 0, flags, time);
            });
        }

        private static string[] Rows(GUIList<GUIButton> rows)
        {
            return Enumerable.Range(0, rows.Count).Select(i => Fields.Get<TMPro.TextMeshProUGUI>(rows[i], "_label").text).ToArray();
        }

        [Fact]
        public void NotificationStatesAreListedNewestFirstAndARightClickDismissesOnlyTheDismissableOnes()
        {
            var session = Playing();
            session.StateSync.ReceiveStateSyncPacket(Record(40, StateType.NotificationStateType, Notification("Research [name] done", "name:Motors", engineflats.NotificationFlags.None, 5f)));
            var panel = Prefabs.Instantiate<NotificationPanel>();
            new NotificationPanelController(session, panel);
            var rows = Fields.Get<GUIList<GUIButton>>(panel, "_notifications");
            Assert.Equal(new[] { "Research Motors done" }, Rows(rows));

            session.StateSync.ReceiveStateSyncPacket(Record(41, StateType.NotificationStateType, Notification("Low funds: [money]", "money:12", engineflats.NotificationFlags.CanBeDismissed, 9f)));
            Assert.Equal(new[] { "Low funds: 12", "Research Motors done" }, Rows(rows));

            var rightClick = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right };
            rows[1].OnPointerClick(rightClick);
            Assert.DoesNotContain(_server.Received, message => message.Type == MessageType.NotificationFunctionTriggeredMessage);
            rows[0].OnPointerClick(rightClick);
            var dismiss = engineflats.NotificationFunctionTriggeredMessage.GetRootAsNotificationFunctionTriggeredMessage(new ByteBuffer(Sent(MessageType.NotificationFunctionTriggeredMessage)));
            Assert.Equal((41u, engineflats.NotificationFunction.Dismiss), (dismiss.NotificationID, dismiss.Function));

            // The backend then removes the state.
            session.StateSync.ReceiveStateDeletedPacket(Deletion(41, StateType.NotificationStateType));
            Assert.Equal(new[] { "Research Motors done" }, Rows(rows));
        }
    
        private static byte[] TimeSync(float time, byte timescale)
        {
            return Table(b => engineflats.TimeSyncMessage.CreateTimeSyncMessage(b, time, timescale));
        }

        private byte[] Timescales()
        {
            return _server.Received.Where(message => message.Type == MessageType.SetTimescaleMessage).Select(message => message.Content.Single()).ToArray();
        }

        [Fact]
        public void ThePauseAndFastForwardButtonsAskTheBackendForTheTimescaleAndShowWhatItSets()
        {
            var session = Playing();
            Set("GameTimeManager", new GameTimeManager(session.TimeManager, session.StateSync));
            typeof(GameStateManager).GetProperty("CurrentState").SetValue(session.GameState, session.GameState.MainGame);
            session.TimeManager.HandleTimeSyncMessage(TimeSync(10f, 1), 0);
            var statusbar = new StatusbarController(session, Prefabs.Instantiate<Statusbar>()).GUI;

            Buttons.Click(statusbar.PauseButton);
            Assert.Equal(new byte[] { 0 }, Timescales());
            session.TimeManager.HandleTimeSyncMessage(TimeSync(10f, 0), 0);
            Assert.True(statusbar.PauseIndicatorFrame.activeSelf);
            Buttons.Click(statusbar.PauseButton);
            session.TimeManager.HandleTimeSyncMessage(TimeSync(10f, 1), 0);
            Assert.False(statusbar.PauseIndicatorFrame.activeSelf);

            // Fast-forward runs at 3; while it does, either button goes back to 1.
            Buttons.Click(statusbar.FastForwardButton);
            session.TimeManager.HandleTimeSyncMessage(TimeSync(10f, 3), 0);
            Assert.True(statusbar.FastForwardButtonIndicator.activeSelf);
            Buttons.Click(statusbar.PauseButton);
            Buttons.Click(statusbar.FastForwardButton);
            Assert.Equal(new byte[] { 0, 1, 3, 1, 1 }, Timescales());
            session.TimeManager.HandleTimeSyncMessage(TimeSync(10f, 1), 0);
            Assert.False(statusbar.FastForwardButtonIndicator.activeSelf);

            // The pause key pauses a running game (once the main game's pause input is active).
            ((IState)new TogglePauseInput(session)).Activate();
            EngineHost.PressKey(KeyCode.F9);
            EngineHost.RunFrame(0.1f);
            session.InputHandler.DoUpdate();
            Assert.Equal(new byte[] { 0, 1, 3, 1, 1, 0 }, Timescales());
        }
    
        /// <summary>
        /// A state whose presence is all it says (the trash can's): an empty table.
        /// </summary>
        private static byte[] Marker()
        {
            var builder = new FlatBufferBuilder(16);
            builder.StartObject(0);
            builder.Finish(builder.EndObject());
            return builder.SizedByteArray();
        }

        private static byte[] Name(string name)
        {
            return Table(b => engineflats.NameState.CreateNameState(b, b.CreateString(name)));
        }

        [Fact]
        public void TheTrashCanPanelShowsTheContentsEmptiesThemOnRequestAndClosesWhenTheTrashCanGoes()
        {
            var session = Playing();
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(50, StateType.Name, Name("Bin")),
                Record(50, StateType.TrashCan, Marker()),
                Record(50, StateType.Inventory, Inventory((1, 7), (4, 1)))));
            var panel = Prefabs.Instantiate<TrashCanPanel>();
            new TrashCanPanelController().Initialize(panel, 50, session.GameState.MainGame.InventoryInteractions, session.AssetDB, session.GameDB, session.StateSync, session.MsgSender, session);
            int closed = 0;
            panel.PanelClosed += () => closed++;

            Assert.Equal("Bin", panel.GetPanelName());
            Assert.Equal(new[] { "7", "" }, Fields.Get<InventoryBag>(panel, "_inventoryBag").Select(slot => Fields.Get<TMPro.TextMeshProUGUI>(slot, "_amountText").text));
            Buttons.Click(Fields.Get<GUIButton>(panel, "_removeTrashButton"));
            Assert.Equal(50u, BitConverter.ToUInt32(Sent(MessageType.RemoveTrashMessage), 0));

            session.StateSync.ReceiveStateDeletedPacket(Deletion(50, StateType.TrashCan));
            Assert.Equal(1, closed);
        }
    
        [Fact]
        public void ThePetPanelRenamesThePetAndSwitchesItBetweenFollowingAndStaying()
        {
            var session = Playing();
            // The pet's portrait is rendered by the session's pet image generator from the pet's model.
            session.AssetCollection.Models.DefaultValue = new GameObject("pet model");
            Set("PetIconGenerator", DynamicImageGenerator.GetGenerator(Prefabs.Build<DynamicImageGenerator>()));
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(60, StateType.Name, Name("Rex")),
                Record(60, StateType.PetStateType, Table(b => engineflats.PetState.CreatePetState(b, b.CreateString("pet_dog"), true, engineflats.PetBehaviourState.FollowOwner))),
                Record(60, StateType.Inventory, Inventory((0, 0)))));
            var panel = Prefabs.Instantiate<PetPanel>();
            new PetPanelControl().Initialize(panel, 60, session, session.GameState.MainGame.InventoryInteractions);

            var name = Fields.Get<GUIInputField>(Fields.Get<RenameRecolorWidget>(panel, "_renameRecolorWidget"), "_nameInputField");
            var follow = Fields.Get<SwitchToggleWidget>(panel, "_followSwitch").GetComponent<GUIToggle>();
            Assert.Equal("Rex", name.text);
            Assert.True(follow.isOn);

            name.onSubmit.Invoke("Rexy");
            var rename = engineflats.SetNameMessage.GetRootAsSetNameMessage(new ByteBuffer(Sent(MessageType.SetNameMessage)));
            Assert.Equal((60u, "Rexy"), (rename.ObjectID, rename.Name));

            // Clicking the switch asks the backend to let the player's pet stay; the switch then shows what the pet's
            // state says (here the backend kept it following), without sending again.
            follow.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            var behaviour = engineflats.PetState.GetRootAsPetState(new ByteBuffer(Sent(MessageType.SetPlayerPetStateMessage)));
            Assert.Equal((engineflats.PetBehaviourState.StayPut, true), (behaviour.Behaviour, behaviour.Visible));
            session.StateSync.ReceiveStateSyncPacket(Record(60, StateType.PetStateType, Table(b => engineflats.PetState.CreatePetState(b, b.CreateString("pet_dog"), true, engineflats.PetBehaviourState.FollowOwner))));
            Assert.True(follow.isOn);
            Assert.Single(_server.Received, message => message.Type == MessageType.SetPlayerPetStateMessage);
        }
    
        [Fact]
        public void TheResearchStationPanelStartsResearchWithTheStoredDataTheProjectStillNeedsAndCancelsIt()
        {
            var session = Playing();
            // The company researches the motors (project 1), which still needs 5 craftsmanship data (type 1); 3 are stored.
            session.StateSync.ReceiveStateSyncPacket(Packet(
                Record(70, StateType.PartOfCompanyState, Table(b => engineflats.PartOfCompanyState.CreatePartOfCompanyState(b, Company))),
                Record(70, StateType.ResearchStationStateType, Table(b => engineflats.ResearchStationState.CreateResearchStationState(b, 0f, 0f, engineflats.ResearchStationMode.Idle, 0))),
                Record(Company, StateType.CurrentResearchProjectStateType, Table(b => engineflats.CurrentResearchProjectState.CreateCurrentResearchProjectState(b, 1))),
                Record(Company, StateType.ResearchProjectsStateType, Table(b =>
                {
                    engineflats.InProgressResearchProject.StartRemainingSamplingDataVector(b, 1);
                    engineflats.SamplingDataTypeAmount.CreateSamplingDataTypeAmount(b, 1, 5);
                    var motors = engineflats.InProgressResearchProject.CreateInProgressResearchProject(b, 1, b.EndVector());
                    return engineflats.ResearchProjectsState.CreateResearchProjectsState(b, engineflats.ResearchProjectsState.CreateResearchProjectsVector(b, new[] { motors }), 1);
                })),
                Record(Company, StateType.SamplingDataStorageStateType, Table(b =>
                {
                    engineflats.SamplingDataStorageState.StartStoredDataVector(b, 1);
                    engineflats.SamplingDataTypeAmount.CreateSamplingDataTypeAmount(b, 1, 3);
                    return engineflats.SamplingDataStorageState.CreateSamplingDataStorageState(b, b.EndVector());
                }))));
            var panel = Prefabs.Instantiate<ResearchPanel>();
            new ResearchPanelControl().Initialize(panel, 70, session.TimeManager, session.StateSync, session.MsgSender, session.AssetDB, session.GameDB, session.GameState.MainGame.PlayerWatcher, session);

            var dataArea = Fields.Get<ResearchDataArea>(panel, "_dataArea");
            var research = Fields.Get<GUIButton>(dataArea, "_researchButton");
            Assert.True(research.interactable);
            Fields.Get<SettingSlider>(dataArea, "_amountSlider").SetSliderValue(3);
            Buttons.Click(research);
            var start = engineflats.StartResearchMessage.GetRootAsStartResearchMessage(new ByteBuffer(Sent(MessageType.StartResearchMessage)));
            Assert.Equal((70u, (ushort)1, (byte)3), (start.StationID, start.DataTypeID, start.Amount));

            session.StateSync.ReceiveStateSyncPacket(Record(70, StateType.ResearchStationStateType, Table(b => engineflats.ResearchStationState.CreateResearchStationState(b, 1f, 30f, engineflats.ResearchStationMode.Researching, 1))));
            Assert.True(Fields.Get<GameObject>(dataArea, "_progress").activeSelf);
            Buttons.Click(Fields.Get<GUIButton>(dataArea, "_cancelButton"));
            Assert.Equal(70u, BitConverter.ToUInt32(Sent(MessageType.StopResearchMessage), 0));
        }
    
        [Fact]
        public void TheSubmitKeyOpensTheChatAndSubmittingTextSendsItAndClosesTheChat()
        {
            var session = Playing();
            // The window manager as the session's start sets it up.
            var windows = new WindowManager();
            windows.Initialize(session.GUIElements, session.AssetCollection, session.AssetDB, session.MainCamera.MainCamera);
            windows.InitializeSessionLifetime(session);
            Set("WindowManager", windows);
            ((IState)new ChatInteractions(session)).Activate();

            EngineHost.PressKey(KeyCode.Return);
            EngineHost.RunFrame(0.1f);
            session.InputHandler.DoUpdate();
            var chat = windows.MainWindowGroup.GetComponentInChildren<ChatPanel>();
            Assert.NotNull(chat);

            chat.ChatInput.onSubmit.Invoke("Hallo, Ünïcode!");
            Assert.Equal("Hallo, Ünïcode!", chatflats.SendChatMessage.GetRootAsSendChatMessage(new ByteBuffer(Sent(MessageType.ChatMessage))).Message);
            EngineHost.RunFrame(0.1f);
            Assert.True(chat == null);
        }
    }
}
