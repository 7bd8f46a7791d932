using System.Collections.Generic;
using System.Reflection;
using GalroLio;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The status bar's mode bar with the panels it opens; the engine's objects are shared state: these tests run one
    // at a time.
    [Collection("Engine")]
    public class HudPanelTests
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        private static void SetField(object owner, string name, object value)
        {
            owner.GetType().GetField(name, Private).SetValue(owner, value);
        }

        private static T Build<T>() where T : Component
        {
            return Object.Instantiate(EngineHost.BuildPrefab(typeof(RectTransform), typeof(T))).GetComponent<T>();
        }

        [Fact]
        public void ModeButtonsSwitchAndCollapseTheModeAndGatingHidesTheLockedOnes()
        {
            EngineHost.Reset();
            var modebar = Build<Modebar>();
            SetField(modebar, "_employeeCountText", new GameObject("count", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            modebar.Initialize();
            var modes = new List<Modebar.ModeBarState>();
            modebar.ModeChanged += modes.Add;
            var construction = Field<GUIButton>(modebar, "_constructionButton");
            var logistics = Field<GUIButton>(modebar, "_logisticsButton");
            var employees = Field<GUIButton>(modebar, "_employeesButton");

            construction.OnClick.Invoke();
            logistics.OnClick.Invoke();
            logistics.OnClick.Invoke();
            Assert.Equal(new[] { Modebar.ModeBarState.construction, Modebar.ModeBarState.logistics, Modebar.ModeBarState.collapsed }, modes);

            // Setting the state from outside changes the look only.
            modebar.SetState(Modebar.ModeBarState.employees, true);
            Assert.Equal(3, modes.Count);
            Assert.True(Field<GameObject>(modebar, "_employeesActive").activeSelf);
            Assert.False(Field<GameObject>(modebar, "_logisticsActive").activeSelf);

            modebar.SetGating(UIGatingManager.State.Construction | UIGatingManager.State.Research);
            Assert.True(construction.gameObject.activeSelf);
            Assert.False(logistics.gameObject.activeSelf);
            Assert.False(employees.gameObject.activeSelf);

            modebar.CurrentEmployeeCount = 4;
            Assert.Equal("4", Field<TextMeshProUGUI>(modebar, "_employeeCountText").text);
        }

        [Fact]
        public void TheModePanelCollapsesTheBarWhenClosedButNotWhenAnotherModeReplacesIt()
        {
            EngineHost.Reset();
            var modebar = Build<Modebar>();
            SetField(modebar, "_employeeCountText", new GameObject("count", typeof(RectTransform)).AddComponent<TextMeshProUGUI>());
            modebar.Initialize();
            var modes = new List<Modebar.ModeBarState>();
            modebar.ModeChanged += modes.Add;
            var constructionActive = Field<GameObject>(modebar, "_constructionActive");
            var logisticsActive = Field<GameObject>(modebar, "_logisticsActive");

            // The status bar opens the mode's panel when the mode changes, closing the one before.
            GUIPanel open = null;
            modebar.ModeChanged += state =>
            {
                if (open != null)
                {
                    open.Close();
                }
                open = Build<InventoryPanel>();
                modebar.SetCurrentPanel(open);
            };

            Field<GUIButton>(modebar, "_constructionButton").OnClick.Invoke();
            Field<GUIButton>(modebar, "_logisticsButton").OnClick.Invoke();
            Assert.True(logisticsActive.activeSelf);

            open.Close();
            Assert.False(logisticsActive.activeSelf);
            Assert.False(constructionActive.activeSelf);
            // Collapsing after a closed panel raises no mode change.
            Assert.Equal(new[] { Modebar.ModeBarState.construction, Modebar.ModeBarState.logistics }, modes);
        }
    }
}
