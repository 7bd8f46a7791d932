using System;
using System.IO;
using GalroLio;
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

        // The display as its prefab asset holds it: TMP_Text is abstract, so the prefab builder leaves the label
        // empty, and the label is what the display shows and hides; the divider is a UI object, and the
        // out-of-reach prompt and the arrow follow their points without a connector line.
        private static GUIToolTipDisplay BuildDisplay()
        {
            var prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(Canvas), typeof(GUIToolTipDisplay));
            var display = UnityEngine.Object.Instantiate(prefab).GetComponent<GUIToolTipDisplay>();
            var label = new GameObject("label", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(display.transform);
            label.fontSize = 20;
            Fields.Set(display, "_label", label);
            Fields.Set(display, "_contents", new[] { label.gameObject });
            Fields.Get<GameObject>(display, "_divider").AddComponent<RectTransform>();
            Fields.Set(Fields.Get<GUIWorldPos>(display, "_outOfReachPivot"), "_connector", null);
            Fields.Set(Fields.Get<GUIWorldPos>(display, "_worldSpaceArrow"), "_connector", null);
            return display;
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
            var mouseInput = new MouseInput(null, camera);
            var manager = new GUIToolTipManager(display, new MouseHoverProvider(mouseInput.Events), mouseInput, camera);
            GlobalSettings.TooltipScale.OnChanged += manager.OnScaleSettingChanged;
            Assert.False(label.gameObject.activeSelf);

            var costItem = UnityEngine.Object.Instantiate(EngineHost.BuildPrefab(typeof(RectTransform), typeof(MaterialCostItem)))
                .GetComponent<MaterialCostItem>()
                .WithTooltip("Copper");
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
            Assert.Equal(30f, label.fontSize);
        }
    }
}
