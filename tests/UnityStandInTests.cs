using System;
using System.Collections.Generic;
using GalroLio;
using GalroLio.GUI;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine behaviour the game's own classes rely on, seen through those classes. The engine's state is static,
    /// so every test class touching it is in the "Engine" collection and the tests do not run at the same time.
    /// </summary>
    [Collection("Engine")]
    public class UnityStandInTests : IDisposable
    {
        public UnityStandInTests()
        {
            EngineHost.Reset();
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        // A blank sprite, as the prefab builder gives an Image whose art is missing.
        private static Sprite BlankSprite()
        {
            return EngineHost.BuildPrefab(typeof(Image)).GetComponent<Image>().sprite;
        }

        // What the input module does when the left button is pressed and released over an object.
        private static void Click(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
            {
                handler.OnPointerDown(data);
            }
            foreach (IPointerUpHandler handler in target.GetComponents<IPointerUpHandler>())
            {
                handler.OnPointerUp(data);
            }
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(data);
            }
        }

        [Fact]
        public void FrameCyclerAwakensOnAddAndStartsOnTheFirstFrame()
        {
            var go = new GameObject("Cycler");
            Image image = go.AddComponent<Image>();
            var cycler = go.AddComponent<FrameCycler>();
            Sprite[] frames = { BlankSprite(), BlankSprite(), BlankSprite() };
            cycler.FramesList = frames;
            cycler.AutoPlay = true;

            Assert.Null(image.sprite);

            // Start plays the first step of the cycle with the Image that Awake fetched.
            EngineHost.RunFrame(0.1f);
            Assert.Same(frames[1], image.sprite);
        }

        [Fact]
        public void FrameCyclerWaitsFrameTimeAcrossFrames()
        {
            var go = new GameObject("Cycler");
            Image image = go.AddComponent<Image>();
            var cycler = go.AddComponent<FrameCycler>();
            Sprite[] frames = { BlankSprite(), BlankSprite(), BlankSprite() };
            cycler.FramesList = frames;
            cycler.FrameTime = 0.5f;
            cycler.StartCycling();
            Assert.Same(frames[1], image.sprite);

            for (int i = 0; i < 4; i++)
            {
                EngineHost.RunFrame(0.1f);
            }
            Assert.Same(frames[1], image.sprite);

            EngineHost.RunFrame(0.2f);
            Assert.Same(frames[2], image.sprite);
        }

        [Fact]
        public void LoopSpawnerCoroutineStartSpawnsAfterItsDelays()
        {
            GameObject prefab = EngineHost.BuildPrefab(typeof(ErrorBubble));
            var spawner = new GameObject("Spawner").AddComponent<LoopSpawner>();
            spawner.SpawnPrefab = prefab;
            spawner.SpawnDelay = 1f;
            spawner.SpawnEverySeconds = 2f;

            // Start begins waiting at the first frame (0.1 s): the first spawn is due at 1.1 s, the next at 3.1 s.
            EngineHost.RunFrame(0.1f);
            EngineHost.RunFrame(0.5f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<ErrorBubble>());

            EngineHost.RunFrame(0.6f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ErrorBubble>());

            EngineHost.RunFrame(1f);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ErrorBubble>());

            EngineHost.RunFrame(1.1f);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ErrorBubble>().Length);
        }

        [Fact]
        public void ErrorBubbleSpawnerUpdateHidesTheBubbleOnAKeyPress()
        {
            GameObject prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(ErrorBubbleSpawner));
            var spawner = UnityEngine.Object.Instantiate(prefab).GetComponent<ErrorBubbleSpawner>();

            spawner.ShowError("No room");
            TextMeshProUGUI message = Array.Find(spawner.GetComponentsInChildren<TextMeshProUGUI>(), t => t.text == "No room");
            Assert.True(message.gameObject.activeInHierarchy);

            EngineHost.RunFrame(0.1f);
            Assert.True(message.gameObject.activeInHierarchy);

            EngineHost.PressKey(KeyCode.Tab);
            EngineHost.RunFrame(0.1f);
            Assert.False(message.gameObject.activeInHierarchy);
        }

        [Fact]
        public void BandwidthWidgetButtonsRaiseItsEventsWhileInteractable()
        {
            GameObject prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(LogisticsBandwidthWidget));
            var widget = UnityEngine.Object.Instantiate(prefab).GetComponent<LogisticsBandwidthWidget>();
            widget.Initialize();
            int increased = 0;
            int decreased = 0;
            widget.IncreasePressed += () => increased++;
            widget.DecreasePressed += () => decreased++;
            Button[] buttons = widget.GetComponentsInChildren<Button>();
            GameObject increase = Array.Find(buttons, b => b.name == "_increaseButton").gameObject;
            GameObject decrease = Array.Find(buttons, b => b.name == "_decreaseButton").gameObject;

            Click(increase);
            Click(increase);
            Click(decrease);
            Assert.Equal(2, increased);
            Assert.Equal(1, decreased);

            // No selected slot: both buttons are not interactable and ignore clicks.
            widget.SetState(new List<int>(), -1);
            Click(increase);
            Click(decrease);
            Assert.Equal(2, increased);
            Assert.Equal(1, decreased);

            widget.SetState(new List<int>(), 0);
            Click(increase);
            Assert.Equal(3, increased);
        }

        [Fact]
        public void GUIButtonColoursAndClicksFollowItsSelectableState()
        {
            GameObject prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(Image), typeof(GUIButton));
            // The outline ripple is an Image in the game's button prefab.
            prefab.transform.Find("_outlineBorderRect").gameObject.AddComponent<Image>();
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            var button = go.GetComponent<GUIButton>();
            // The prefab builder filled _buttonBGOverride, so that Image takes the background colour.
            Image background = go.transform.Find("_buttonBGOverride").GetComponent<Image>();
            UITheme theme = button.GetTheme();
            int clicks = 0;
            int rightClicks = 0;
            button.OnClick.AddListener(() => clicks++);
            button.OnRightClick.AddListener(() => rightClicks++);

            // Awake (GUIButton's override of Selectable's) set the resting colour.
            Assert.Equal(theme.Dark, background.color);

            button.OnPointerEnter(new PointerEventData(EventSystem.current));
            Assert.Equal(theme.Highlight, background.color);

            Click(go);
            Assert.Equal(1, clicks);
            button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
            Assert.Equal(1, rightClicks);
            button.OnPointerExit(new PointerEventData(EventSystem.current));
            Assert.Equal(theme.Dark, background.color);

            button.interactable = false;
            Assert.Equal(theme.Disabled, background.color);
            Click(go);
            Assert.Equal(1, clicks);

            button.interactable = true;
            Assert.Equal(theme.Dark, background.color);
        }

        [Fact]
        public void FormInputFieldReportsValueChangesAndEndOfEditOnReturn()
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            GameObject prefab = EngineHost.BuildPrefab(typeof(UI_FormInputfield));
            var form = UnityEngine.Object.Instantiate(prefab).GetComponent<UI_FormInputfield>();
            var changes = new List<string>();
            var endEdits = new List<string>();
            form.OnValueChanged.AddListener(changes.Add);
            form.OnEndEdit.AddListener(endEdits.Add);

            form.Text = "Factory";
            Assert.Equal(new[] { "Factory" }, changes);

            TMP_InputField field = form.GetComponentInChildren<TMP_InputField>();
            field.ActivateInputField();
            EngineHost.RunFrame(0.1f);
            Assert.True(field.isFocused);
            Assert.Same(field.gameObject, EventSystem.current.currentSelectedGameObject);

            EngineHost.PressKey(KeyCode.Return);
            EngineHost.RunFrame(0.1f);
            Assert.Equal(new[] { "Factory" }, endEdits);
            Assert.False(field.isFocused);

            form.Clear();
            Assert.Equal(new[] { "Factory", "" }, changes);
            Assert.False(form.ErrorBubble.activeSelf);
        }

        [Fact]
        public void ScriptOrderRunsTheDelayersQueuedActionBeforeTheCanvasNoticesTheResolution()
        {
            // The root canvas wakes first; the delayer is made by the first action queued. Only the delayer's
            // [ScriptOrder] puts its Update before the resolution detector's in the next frame.
            var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<CustomCanvasScaler>().GetComponent<Canvas>();
            Assert.Equal(1f, canvas.scaleFactor);
            try
            {
                ExecutionDelayer.Instance.ExecuteNextFrame(() => Screen.SetResolution(1280, 720, false));
                EngineHost.RunFrame(0.02f);

                // The new size was seen in the same frame: the canvas is scaled to the 1080-line reference.
                Assert.Equal(720f / 1080f, canvas.scaleFactor, 3);
            }
            finally
            {
                Screen.SetResolution(1920, 1080, true);
            }
        }
    }
}
