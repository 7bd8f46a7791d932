using System.Collections.Generic;
using FlatBuffers;
using GalroLio;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The in-game HUD pieces on the engine's objects, which are shared state: these tests run one at a time.
    [Collection("Engine")]
    public class HudTests
    {
        private static ByteBuffer Buffer<T>(System.Func<FlatBufferBuilder, Offset<T>> build) where T : struct
        {
            return new ByteBuffer(StatePackets.Table(build));
        }

        private static byte[] TimeSync(float time)
        {
            // A time scale of 0 holds the clock at the given time.
            return StatePackets.Table(b => engineflats.TimeSyncMessage.CreateTimeSyncMessage(b, time, 0));
        }

        private static engineflats.ProcessState Process(byte state)
        {
            return engineflats.ProcessState.GetRootAsProcessState(Buffer(b => engineflats.ProcessState.CreateProcessState(b, state)));
        }

        // Art comes from the prefab builder: a serialized sprite field gets the blank placeholder.
        public class SpriteHolder : MonoBehaviour
        {
            public Sprite Sprite;
        }

        private static Sprite BlankSprite()
        {
            return EngineHost.BuildPrefab(typeof(SpriteHolder)).GetComponent<SpriteHolder>().Sprite;
        }

        private class CancelCounter : IInputReceiver
        {
            public int Cancels;

            public bool HandleInputAction(InputAction action)
            {
                if (action == InputAction.Cancel)
                {
                    Cancels++;
                }
                return true;
            }

            public void HandleStateChange(InputStateData state) { }
            public void OnFocusLost(InputStates states, FocusLostReason reason) { }
            public void OnFocus(InputStates states, FocusReason reason) { }
            public bool BlocksState(InputState state) { return false; }
        }

        // The cancel key (F10 here: the stand-in keyboard has no Escape) pressed for one frame, read by the input handler as the game does each frame.
        private static void PressCancel(InputHandler input)
        {
            EngineHost.PressKey(KeyCode.F10);
            EngineHost.RunFrame(0.1f);
            input.DoUpdate();
            EngineHost.RunFrame(0.1f);
        }

        // A window of the group as the window closer sees it: closing destroys it, as the window manager does.
        public class ClosingWindow : MonoBehaviour, ICloseableWindow
        {
            public List<string> Closed;

            public void Close()
            {
                Closed.Add(name);
                Object.Destroy(gameObject);
            }
        }

        [Fact]
        public void CancelClosesTheFocusedWindowFirstAndFallsThroughOnceNoneIsOpen()
        {
            EngineHost.Reset();
            var group = Prefabs.Instantiate<WindowGroup>();
            group.Initialize();
            var closed = new List<string>();
            var windows = new List<WindowGroupChild>();
            foreach (var title in new[] { "inventory", "crafter" })
            {
                var window = new GameObject(title, typeof(RectTransform));
                window.transform.SetParent(group.transform, false);
                window.AddComponent<ClosingWindow>().Closed = closed;
                var child = window.AddComponent<WindowGroupChild>();
                child.Initialize(group, focused => { });
                windows.Add(child);
            }
            // Focus brings the first window to the front again.
            group.FocusOnChild(windows[0]);

            var bindings = ScriptableObject.CreateInstance<KeyBindingAsset>();
            bindings.ActionBindings.Add(new KeyBindingAsset.ActionBinding { Key = KeyCode.F10, Type = InputActionTrigger.Down, Action = InputAction.Cancel });
            var input = new InputHandler(bindings);
            var below = new CancelCounter();
            input.PushReceiver(below);
            input.PushReceiver(new WindowCloserInputHandler(group));
            input.DoUpdate();

            PressCancel(input);
            Assert.Equal(new[] { "inventory" }, closed);

            PressCancel(input);
            Assert.Equal(new[] { "inventory", "crafter" }, closed);
            Assert.Equal(0, below.Cancels);

            PressCancel(input);
            Assert.Equal(1, below.Cancels);
        }

        [Fact]
        public void AWorkingObjectShowsItsProcessDisplayFillingOverTimeUntilItStops()
        {
            EngineHost.Reset();
            var time = new TimeManager();
            time.HandleTimeSyncMessage(TimeSync(10f), 0);
            var displayPrefab = Prefabs.Build<ProcessDisplay>();
            var bubbles = new GameObject("bubbles layer").transform;
            var camera = new GameObject("camera").AddComponent<Camera>();
            var crafter = new GameObject("crafter").AddComponent<ProcessRepresentation>();
            crafter.Initialize(time, displayPrefab, bubbles, camera);
            var icon = BlankSprite();

            crafter.UpdateProcessState(Process(1), icon, null);
            var display = bubbles.GetComponentInChildren<ProcessDisplay>(true);
            var fill = Fields.Get<Image>(display, "_processImage");
            Assert.True(display.gameObject.activeSelf);
            Assert.Same(icon, fill.sprite);

            time.HandleTimeSyncMessage(TimeSync(10.25f), 0);
            crafter.DoLateUpdate();
            Assert.Equal(0.25f, fill.fillAmount, 3);

            // A finished run starts the next one empty.
            crafter.FinishProcess();
            crafter.DoLateUpdate();
            Assert.Equal(0f, fill.fillAmount, 3);

            crafter.ShowProgressDisplay = false;
            Assert.False(display.gameObject.activeSelf);
            crafter.ShowProgressDisplay = true;
            Assert.True(display.gameObject.activeSelf);

            crafter.UpdateProcessState(Process(0), null, null);
            Assert.False(display.gameObject.activeSelf);

            crafter.CancelProcessDisplay();
            EngineHost.RunFrame(0.1f);
            Assert.True(display == null);
        }
    }
}
