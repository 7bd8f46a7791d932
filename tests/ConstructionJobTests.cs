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
            var guiElements = ScriptableObject.CreateInstance<GUIElementsCollection>();
            guiElements.Misc = new GUIElementsCollection.MiscList
            {
                Elements = new List<GUIElementsCollection.MiscElement>
                {
                    new GUIElementsCollection.MiscElement { TypeKey = typeof(RisingTextInfo).ToString(), Data = new Component[] { RisingTextPrefab() } }
                }
            };
            ((ISerializationCallbackReceiver)guiElements.Misc).OnAfterDeserialize();

            // The pointer stays at the screen's corner; the main camera looks down and is moved to aim it.
            _camera = new GameObject("main camera").AddComponent<Camera>();
            _camera.gameObject.tag = "MainCamera";
            _camera.transform.rotation = Quaternion.Euler(90, 0, 0);

            _session = Sessions.Initialize(new InputHandler(null), ScriptableObject.CreateInstance<GameAssetDB>(), assets, guiElements);
            // What the session's start and the player's spawn set.
            SetSession("GameDB", GameDBCreator.CreateGameDB(assets, manifest));
            Fields.Get<Future<PlayerData>.Setter>(_session, "_playerDataSetter").Set(new PlayerData(PlayerID, CompanyID, null, 3f));
            SetSession("MouseInput", new MouseInput(null, _camera));
            SetSession("BubblesLayer", Object.Instantiate(EngineHost.BuildPrefab(typeof(RectTransform), typeof(BubblesFromStates))).GetComponent<BubblesFromStates>());
            SetSession("RisingTexts", new RisingTextManager(_session));
            SetSession("BuilderHologram", Object.Instantiate(EngineHost.BuildPrefab(typeof(GridTransformFollower), typeof(BuilderHologram))).GetComponent<BuilderHologram>());
            SetSession("MoveConstructHologram", Object.Instantiate(EngineHost.BuildPrefab(typeof(GridTransformFollower), typeof(BuilderHologram))).GetComponent<BuilderHologram>());
            SetSession("ConveyorHologram", Object.Instantiate(EngineHost.BuildPrefab(typeof(GridTransformFollower), typeof(ConveyorHologram))).GetComponent<ConveyorHologram>());
            SetSession("AreaBrush", Object.Instantiate(EngineHost.BuildPrefab(typeof(AreaBrush)), _session.transform).GetComponent<AreaBrush>());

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

        // The rising text as its prefab holds it: the text on its contents.
        private static RisingTextInfo RisingTextPrefab()
        {
            RisingTextInfo prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(GUIWorldPos), typeof(RisingTextInfo)).GetComponent<RisingTextInfo>();
            Fields.Get<GameObject>(prefab, "_contents").AddComponent<TextMeshProUGUI>();
            return prefab;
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
            ConstructionPanel prefab = Prefabs.Build<ConstructionPanel>();
            foreach (GUIToggle toggle in Fields.Get<ConstructionPanel_ModeToggle>(prefab, "_modeToggle").GetComponentsInChildren<GUIToggle>(true))
            {
                toggle.gameObject.AddComponent<UnityEngine.UI.LayoutElement>();
            }
            ConstructionPanel panel = Object.Instantiate(prefab);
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
    }
}
