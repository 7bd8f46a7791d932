using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BackendStandIn;
using FlatBuffers;
using GalroLio;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.GUI;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    // Construction jobs through the construction panel and the construction interaction state on a session whose
    // connection goes to the backend stand-in; what the client sends is kept at the game server.
    [Collection("Engine")]
    public class ConstructionJobTests : IDisposable
    {
        private const uint PlayerID = 7;
        private const uint CompanyID = 3;
        private const ushort Workbench = 100;

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "construction-" + Guid.NewGuid().ToString("N"));
        private readonly RecordingServer _server;
        private readonly SessionManager _session;
        private readonly Camera _camera;
        private readonly List<ushort> _responses = new List<ushort>();
        private ConstructionInteractionState _construction;

        public ConstructionJobTests()
        {
            EngineHost.Reset();
            Backend.Register(_folder);
            DLLInterface.StartBackend(new BackendThreadManager.StartParams { Mod = BackendThreadManager.StartParams.FREEPLAY_MOD });
            _server = new RecordingServer(Backend.Server);
            Backend.Server = _server;

            GameDataManifest manifest = GameDataManifest.Deserialize(File.ReadAllText(Path.Combine(GameFolder.DataPath, "..", "Mods", "base", "gamedata", "gamedata.json")));
            AssetCollection assets = AssetCollections.Empty();
            // Every buildable's model is a plain object.
            assets.Models.DefaultValue = new GameObject("model");
            GUIElementsCollection guiElements = Prefabs.Collection();

            // The pointer stays at the screen's corner; the main camera looks down and is moved to aim it.
            _camera = new GameObject("main camera").AddComponent<Camera>();
            _camera.gameObject.tag = "MainCamera";
            _camera.transform.rotation = Quaternion.Euler(90, 0, 0);

            _session = Sessions.Initialize(new InputHandler(null), ScriptableObject.CreateInstance<GameAssetDB>(), assets, guiElements);
            // What the session's start and the player's spawn set.
            SetSession("GameDB", GameDBCreator.CreateGameDB(assets, manifest));
            Fields.Get<Future<PlayerData>.Setter>(_session, "_playerDataSetter").Set(new PlayerData(PlayerID, CompanyID, null, 3f));
            SetSession("MouseInput", new MouseInput(null, _camera));
            SetSession("BubblesLayer", Prefabs.Instantiate<BubblesFromStates>());
            SetSession("RisingTexts", new RisingTextManager(_session));
            SetSession("BuilderHologram", Prefabs.Instantiate<BuilderHologram>());
            SetSession("MoveConstructHologram", Prefabs.Instantiate<BuilderHologram>());
            SetSession("ConveyorHologram", Prefabs.Instantiate<ConveyorHologram>());
            SetSession("AreaBrush", Object.Instantiate(Prefabs.Build<AreaBrush>(), _session.transform));

            _session.Connection.OnPackagesArrived += packages =>
            {
                foreach (BytePackage package in packages.Where(package => package.Type == MessageType.ResponseMessage))
                {
                    _responses.Add(BitConverter.ToUInt16(package.Content, 0));
                }
            };
            _session.Connection.LocalConnect("player one");
        }

        public void Dispose()
        {
            try
            {
                if (_construction != null)
                {
                    ((IState)_construction).Deactivate();
                }
                _session.Connection.Disconnect();
                _session.OnTerminated();
            }
            finally
            {
                DLLInterface.CloseBackend();
                EngineHost.Reset();
                Directory.Delete(_folder, true);
            }
        }

        private void SetSession(string property, object value)
        {
            typeof(SessionManager).GetProperty(property).SetValue(_session, value);
        }

        /// <summary>
        /// The player's inventory with these amounts of material 1, and the buildables the company may build.
        /// </summary>
        private void ReceivePlayerStates(ushort material1, params ushort[] buildables)
        {
            _session.StateSync.ReceiveStateSyncPacket(StatePackets.Packet(
                StatePackets.Record(PlayerID, StateType.Inventory, StatePackets.Table(builder =>
                    engineflats.InventoryState.CreateInventoryState(builder,
                        engineflats.InventoryState.CreateSlotsVector(builder, new[]
                        {
                            engineflats.InventorySlot.CreateInventorySlot(builder, contentType: engineflats.InventorySlotContentType.Material,
                                contentMaterialID: 1, contentMaterialAmount: material1)
                        })))),
                StatePackets.Record(CompanyID, StateType.ConstructionPossibilitiesStateType, StatePackets.Table(builder =>
                    engineflats.ConstructionPossibilitiesState.CreateConstructionPossibilitiesState(builder,
                        engineflats.ConstructionPossibilitiesState.CreatePossibleBuildablesVector(builder, buildables))))));
        }

        /// <summary>
        /// The status bar's opening of the construction panel while the construction interaction is the current
        /// interaction state (as the watcher makes it on the panel's first mode change).
        /// </summary>
        private ConstructionPanel OpenPanel()
        {
            _construction = new ConstructionInteractionState(_session);
            ((IState)_construction).Activate();
            ConstructionPanel panel = Prefabs.Instantiate<ConstructionPanel>();
            new ConstructionPanelController(_construction.ConstructionModeData, panel, _session.StateSync, _session);
            return panel;
        }

        private static void Pick(ConstructionPanel panel, ushort buildable)
        {
            var list = Fields.Get<GUIList<ConstructionPanel_Item>>(panel, "_list");
            ConstructionPanel_Item item = Enumerable.Range(0, list.Count).Select(i => list[i]).Single(listed => listed.ConstructionID == buildable);
            ((IPointerClickHandler)item).OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        }

        private static void Toggle(ConstructionPanel panel, string toggle)
        {
            Fields.Get<GUIToggle>(Fields.Get<ConstructionPanel_ModeToggle>(panel, "_modeToggle"), toggle)
                .OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        }

        /// <summary>
        /// Moves the camera so that the pointer, at the screen's corner, is over this point of the ground.
        /// </summary>
        private void Aim(float x, float z)
        {
            _camera.transform.position = new Vector3(0, 10, 0);
            Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
            new Plane(Vector3.up, Vector3.zero).Raycast(ray, out float enter);
            Vector3 hit = ray.GetPoint(enter);
            _camera.transform.position = new Vector3(x - hit.x, 10, z - hit.z);
        }

        /// <summary>
        /// A frame of the construction interaction, then the answers to what it asked.
        /// </summary>
        private void Update()
        {
            ((IState)_construction).DoUpdate();
            AwaitAnswers();
        }

        private void AwaitAnswers()
        {
            int asked = _server.Received.Count(package => package.Type == MessageType.RequestMessage);
            var watch = Stopwatch.StartNew();
            while (_responses.Count < asked)
            {
                Assert.True(watch.ElapsedMilliseconds < 10000, "no answer within 10 s");
                Thread.Sleep(2);
                _session.Connection.DoUpdate();
            }
        }

        private static engineflats.BuildMessage Build(ByteBuffer message) => engineflats.BuildMessage.GetRootAsBuildMessage(message);

        private string LastRisingText()
        {
            return _session.BubblesLayer.GetComponentsInChildren<RisingTextInfo>().Last().GetComponentInChildren<TMP_Text>().text;
        }

        [Fact]
        public void BuildablePickedInThePanelAsksCanBuildAndIsBuiltAtTheTile()
        {
            ConstructionPanel panel = OpenPanel();
            ReceivePlayerStates(4, Workbench, 101);
            // The workbench's two tiles (0,0) and (1,0) are centred on the pointer.
            Aim(5.9f, 7.5f);

            Pick(panel, Workbench);
            Update();

            engineflats.CanBuildRequest asked = engineflats.CanBuildRequest.GetRootAsCanBuildRequest(_server.Requests(RequestType.CanBuildRequest).Last());
            Assert.Equal(Workbench, asked.BuildableID);
            Assert.Equal(5, asked.Position.Value.X);
            Assert.Equal(7, asked.Position.Value.Y);
            Assert.Empty(_server.Messages(MessageType.BuildMessage));

            Mouse.Click(_session.MouseInput, MouseButton.Left, null);

            engineflats.BuildMessage built = Build(_server.Messages(MessageType.BuildMessage).Single());
            Assert.Equal(Workbench, built.BuildableID);
            Assert.Equal(5, built.Position.Value.X);
            Assert.Equal(7, built.Position.Value.Y);
            Assert.Equal(0, built.Rotation);
            Assert.Contains("-" + 500.ToMonetaryString(), LastRisingText());
        }
            [Fact]
        public void PlacementRulesAndErrorTexts()
        {
            ConstructionPanel panel = OpenPanel();
            Aim(5.9f, 7.5f);

            // Without the workbench's materials its item can't be picked: no mode, nothing asked.
            ReceivePlayerStates(3, Workbench, 101);
            Pick(panel, Workbench);
            Assert.True(_construction.ConstructionModeData.IsNoMode);
            Assert.Null(_construction.Mode.Current);

            ReceivePlayerStates(4, Workbench, 101);
            Pick(panel, Workbench);
            Assert.Same(_construction.PlaceBuildable, _construction.Mode.Current);

            // Each refusal of the server keeps the click from building and rises its text over the hologram.
            var refusals = new[]
            {
                (BuildableRequestResult.TileIsBlocked, "msg_buildable_blocked"),
                (BuildableRequestResult.MaterialsMissing, "msg_buildable_not_enough_materials"),
                (BuildableRequestResult.NotEnoughMoney, "msg_buildable_not_enough_money"),
            };
            float z = 10.5f;
            foreach ((BuildableRequestResult result, string text) in refusals)
            {
                _server.Answers[RequestType.CanBuildRequest] = new[] { (byte)result };
                Aim(5.9f, z++);
                Update();
                Mouse.Click(_session.MouseInput, MouseButton.Left, null);
                Assert.Empty(_server.Messages(MessageType.BuildMessage));
                Assert.Contains(text.Localize(), LastRisingText());
            }

            // A click that began on the UI places nothing even where building is allowed.
            _server.Answers.Remove(RequestType.CanBuildRequest);
            Aim(5.9f, z);
            Update();
            _session.MouseInput.Hover.Current.IsOverUI = true;
            Mouse.Click(_session.MouseInput, MouseButton.Left, new GameObject("button", typeof(RectTransform)));
            Assert.Empty(_server.Messages(MessageType.BuildMessage));

            // Picking the picked item again leaves the mode.
            Pick(panel, Workbench);
            Assert.True(_construction.ConstructionModeData.IsNoMode);
            Assert.Null(_construction.Mode.Current);
        }

        /// <summary>
        /// A construct of the company as the backend's states and the ID manager have it, with a model under it.
        /// </summary>
        private GameObject Construct(uint entity, short x, short y, byte rotation)
        {
            _session.StateSync.ReceiveStateSyncPacket(StatePackets.Packet(
                StatePackets.Record(entity, StateType.ConstructState, StatePackets.Table(builder =>
                    engineflats.ConstructState.CreateConstructState(builder, Workbench))),
                StatePackets.Record(entity, StateType.TileTransform, StatePackets.Table(builder =>
                {
                    engineflats.TileTransformState.StartTileTransformState(builder);
                    engineflats.TileTransformState.AddPosition(builder, engineflats.Coordinate2.CreateCoordinate2(builder, x, y));
                    engineflats.TileTransformState.AddRotation(builder, rotation);
                    return engineflats.TileTransformState.EndTileTransformState(builder);
                }))));
            GameObject construct = _session.IDManager.GetOrCreateObject(entity);
            construct.AddComponent<TileTransformStateRepresentation>();
            var model = new GameObject("model");
            model.transform.SetParent(construct.transform);
            return model;
        }

        [Fact]
        public void ConstructPickedInMoveModeIsMovedAndOneInDemolishModeDeconstructed()
        {
            ConstructionPanel panel = OpenPanel();
            ReceivePlayerStates(4, Workbench);
            GameObject bench = Construct(20, 4, 5, 1);
            GameObject shelf = Construct(21, 9, 9, 0);

            // Move: pick the bench, carry it to the pointer (its turned centre is half a tile along y), put it down.
            Toggle(panel, "_toggleMove");
            Mouse.Click(_session.MouseInput, MouseButton.Left, bench);
            Assert.True(_construction.ConstructionModeData.IsMovingEntity);
            Aim(8.5f, 3.1f);
            Update();
            var asked = engineflats.EntityTransformFlat.GetRootAsEntityTransformFlat(_server.Requests(RequestType.CanEntityBeMovedRequest).Last());
            Assert.Equal(20u, asked.EntityID);
            Mouse.Click(_session.MouseInput, MouseButton.Left, null);

            var moved = engineflats.EntityTransformFlat.GetRootAsEntityTransformFlat(_server.Messages(MessageType.MoveEntityMessage).Single());
            Assert.Equal(20u, moved.EntityID);
            Assert.Equal(8, moved.Position.Value.X);
            Assert.Equal(2, moved.Position.Value.Y);
            Assert.Equal(1, moved.Rotation);
            // The next construct can be picked.
            Assert.True(_construction.ConstructionModeData.IsPickingBuildbableForMovement);

            // Demolish: a click on the shelf starts its deconstruction; a right click leaves the mode.
            Toggle(panel, "_toggleDemolish");
            Assert.Same(_construction.Deconstruction, _construction.Mode.Current);
            Mouse.Click(_session.MouseInput, MouseButton.Left, shelf);
            Assert.Equal(21u, engineflats.StartDeconstructionMessage.GetRootAsStartDeconstructionMessage(
                _server.Messages(MessageType.StartDeconstructionMessage).Single()).ConstructID);
            Mouse.Click(_session.MouseInput, MouseButton.Right, null);
            Assert.True(_construction.ConstructionModeData.IsNoMode);
        }

        [Fact]
        public void WorkplaceBrushedOverARectangleIsCreated()
        {
            OpenPanel();
            // The panel lists no workplace type; the mode is entered as its workplace pick enters it.
            _construction.ConstructionModeData.SetWorkplaceMode((ushort)engineflats.WorkplaceType.ResearchWorkplace);

            Aim(2.5f, 3.5f);
            _session.MouseInput.Position.DoUpdate();
            Mouse.Down(_session.MouseInput, MouseButton.Left, null);
            Aim(6.5f, 6.5f);
            _session.MouseInput.Position.DoUpdate();
            Update();
            var asked = engineflats.CreateWorkplaceMessage.GetRootAsCreateWorkplaceMessage(_server.Requests(RequestType.CanPlaceWorkplaceRequest).Last());
            Assert.Equal(2, asked.Position.Value.X);
            Assert.Equal(5, asked.Dimensions.Value.X);
            Mouse.Click(_session.MouseInput, MouseButton.Left, null);

            var created = engineflats.CreateWorkplaceMessage.GetRootAsCreateWorkplaceMessage(_server.Messages(MessageType.CreateWorkplaceMessage).Single());
            Assert.Equal("New Workplace", created.Name);
            Assert.Equal(2, created.Position.Value.X);
            Assert.Equal(3, created.Position.Value.Y);
            Assert.Equal(5, created.Dimensions.Value.X);
            Assert.Equal(4, created.Dimensions.Value.Y);
            Assert.Equal(engineflats.WorkplaceType.ResearchWorkplace, created.WorkType);

            // A rectangle the server refuses is not created.
            _server.Answers[RequestType.CanPlaceWorkplaceRequest] = new byte[] { 0 };
            Mouse.Down(_session.MouseInput, MouseButton.Left, null);
            Aim(8.5f, 9.5f);
            _session.MouseInput.Position.DoUpdate();
            Update();
            Mouse.Click(_session.MouseInput, MouseButton.Left, null);
            Assert.Single(_server.Messages(MessageType.CreateWorkplaceMessage));
        }
            [Fact]
        public void ConveyorStartedAndExtendedSendsItsRequestsAndSegments()
        {
            OpenPanel();
            _construction.ConstructionModeData.SetConveyorMode(0, 0);

            // Over a tile the server lets a belt start on, a click starts one there.
            Aim(3.5f, 4.5f);
            Update();
            Mouse.Click(_session.MouseInput, MouseButton.Left, null);
            AwaitAnswers();
            var start = engineflats.Position.GetRootAsPosition(_server.Requests(RequestType.StartConveyorBeltRequest).Single());
            Assert.Equal(3, start.Coordinate.Value.X);
            Assert.Equal(4, start.Coordinate.Value.Y);

            // Towards the pointer along +x the server allows all five tiles; the click adds them to the new belt.
            Aim(8.5f, 4.5f);
            Update();
            var asked = engineflats.ConveyorSegments.GetRootAsConveyorSegments(_server.Requests(RequestType.MaxAddConveyorSegmentsRequest).Single());
            Assert.Equal(5, asked.Distance);
            Mouse.Click(_session.MouseInput, MouseButton.Left, null);

            var added = engineflats.ConveyorSegments.GetRootAsConveyorSegments(_server.Messages(MessageType.AddConveyorBeltSegmentsMessage).Single());
            Assert.Equal(asked.ConveyorID, added.ConveyorID);
            Assert.NotEqual(0u, added.ConveyorID);
            Assert.Equal(0, added.Direction);
            Assert.Equal(5, added.Distance);
        }
    }
}
