using System;
using System.Collections.Generic;
using System.IO;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Tooltips of the game's GUI on the engine's objects, which are shared state: these tests run one at a time.
    [Collection("Engine")]
    public class Gui1TooltipTests : IDisposable
    {
        private readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

        public Gui1TooltipTests()
        {
            EngineHost.Reset();
            EngineHost.PersistentDataPath = _prefsFolder;
            GlobalSettings.LoadSettings();
        }

        public void Dispose()
        {
            EngineHost.Reset();
            if (Directory.Exists(_prefsFolder))
            {
                Directory.Delete(_prefsFolder, true);
            }
        }

        private static GUIToolTipDisplay BuildDisplay()
        {
            return Prefabs.Instantiate<GUIToolTipDisplay>();
        }

        private static void Hover(MouseInput mouseInput, GameObject hovered)
        {
            mouseInput.Hover.Current.Object = hovered;
            mouseInput.Events.DoUpdate();
        }

        [Fact]
        public void ProvidedTooltipIsShownWhileHoveredAndScaledBySetting()
        {
            var camera = new GameObject("camera").AddComponent<Camera>();
            var display = BuildDisplay();
            var label = Fields.Get<TMP_Text>(display, "_label");
            float fontSize = label.fontSize;
            var mouseInput = new MouseInput(null, camera);
            var manager = new GUIToolTipManager(display, new MouseHoverProvider(mouseInput.Events), mouseInput, camera);
            GlobalSettings.TooltipScale.OnChanged += manager.OnScaleSettingChanged;
            Assert.False(label.gameObject.activeSelf);

            var costItem = Prefabs.Instantiate<MaterialCostItem>().WithTooltip("Copper");
            var icon = Fields.Get<Image>(costItem, "_icon");

            // The pointer over the item's icon shows the tooltip of the item it belongs to.
            Hover(mouseInput, icon.gameObject);
            manager.DoLateUpdate();
            Assert.True(label.gameObject.activeSelf);
            Assert.Equal("Copper", label.text);

            // The provider is asked again each time the tooltip comes up.
            Hover(mouseInput, null);
            Assert.False(label.gameObject.activeSelf);
            costItem.WithTooltip("Tin");
            Hover(mouseInput, icon.gameObject);
            Assert.True(label.gameObject.activeSelf);
            Assert.Equal("Tin", label.text);

            // Something without a tooltip hides it.
            Hover(mouseInput, new GameObject("plain", typeof(RectTransform)));
            Assert.False(label.gameObject.activeSelf);

            GlobalSettings.TooltipScale.Value = 1.5f;
            GlobalSettings.TooltipScale.Apply();
            Assert.Equal(fontSize * 1.5f, label.fontSize);
        }
    }

    // The session's window manager on the engine's objects, which are shared state: these tests run one at a time.
    [Collection("Engine")]
    public class Gui1WindowTests : IDisposable
    {
        public Gui1WindowTests()
        {
            EngineHost.Reset();
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        private class GameReceiver : IInputReceiver
        {
            public bool HandleInputAction(InputAction action) => InputHandler.InputHandled;
            public void HandleStateChange(InputStateData state) { }
            public void OnFocusLost(InputStates states, FocusLostReason reason) { }
            public void OnFocus(InputStates states, FocusReason reason) { }
            public bool BlocksState(InputState state) => false;
        }

        private static GUIElementsCollection.GenericElement Generic(Component prefab)
        {
            return new GUIElementsCollection.GenericElement { TypeKey = prefab.GetType().ToString(), Data = new[] { prefab } };
        }

        [Fact]
        public void AWindowOpenedAndClosedThroughTheWindowManagerTellsTheSessionAndTheOpener()
        {
            // What GameRoot's scene holds for the session: the window group and window prefabs, the chat panel.
            var guiElements = ScriptableObject.CreateInstance<GUIElementsCollection>();
            guiElements.Generic = new GUIElementsCollection.GenericElementList
            {
                Elements = new List<GUIElementsCollection.GenericElement> { Generic(Prefabs.Build<WindowGroup>()), Generic(Prefabs.Build<GUIWindow>()) }
            };
            ((ISerializationCallbackReceiver)guiElements.Generic).OnAfterDeserialize();
            var chatPrefab = Prefabs.Build<ChatPanel>();
            var assetDB = ScriptableObject.CreateInstance<GameAssetDB>();
            var assets = ScriptableObject.CreateInstance<AssetCollection>();
            var input = new InputHandler(ScriptableObject.CreateInstance<KeyBindingAsset>());
            input.PushReceiver(new GameReceiver());
            var session = Sessions.Initialize(input, assetDB, assets, guiElements);

            // The window manager as the session's start sets it up.
            var windowManager = new WindowManager();
            windowManager.Initialize(guiElements, assets, assetDB, session.MainCamera.MainCamera);
            windowManager.InitializeSessionLifetime(session);
            var textInput = new TextInputHandler(input);
            windowManager.TextInputEnd += textInput.EndTextInput;
            windowManager.TextInputStart += textInput.StartTextInput;

            // The chat panel starts text input as it opens: the keys go to the text until it closes.
            var handle = new WindowHandle();
            var chat = handle.OpenWindow(windowManager, chatPrefab, out bool alreadyOpen);
            Assert.False(alreadyOpen);
            Assert.Equal(2, handle.WindowID);
            var window = windowManager.GetWindow(handle.WindowID);
            Assert.Same(chat, window.Panel);
            Assert.Same(windowManager.MainWindowGroup.transform, window.transform.parent);
            Assert.Equal("TextInputHandler", input.GetCurrentReceiverName());

            // Asked again, the opener gets the window that is open.
            Assert.Same(chat, handle.OpenWindow(windowManager, chatPrefab, out alreadyOpen));
            Assert.True(alreadyOpen);
            Assert.Equal(2, handle.WindowID);

            // Submitting nothing closes the chat: text input ends, the opener's handle is free, the window goes.
            chat.ChatInput.onSubmit.Invoke(string.Empty);
            Assert.Equal("GameReceiver", input.GetCurrentReceiverName());
            Assert.Equal(0, handle.WindowID);
            Assert.Null(windowManager.GetWindow(2));
            EngineHost.RunFrame(0.02f);
            Assert.True(window == null);

            // A window opened later gets a new ID; the end of the session closes it with the window group.
            var second = windowManager.OpenWindowWithPanel(chatPrefab, out byte id);
            Assert.Equal(3, id);
            int closed = 0;
            second.PanelClosed += () => closed++;
            session.OnTerminated();
            Assert.Equal(1, closed);
            Assert.Null(windowManager.GetWindow(3));
            EngineHost.RunFrame(0.02f);
            Assert.True(windowManager.MainWindowGroup == null);
            Assert.True(second == null);
        }
    }
}
