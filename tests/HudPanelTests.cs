using System.Collections.Generic;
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
        [Fact]
        public void ModeButtonsSwitchAndCollapseTheModeAndGatingHidesTheLockedOnes()
        {
            EngineHost.Reset();
            var modebar = Prefabs.Instantiate<Modebar>();
            modebar.Initialize();
            var modes = new List<Modebar.ModeBarState>();
            modebar.ModeChanged += modes.Add;
            var construction = Fields.Get<GUIButton>(modebar, "_constructionButton");
            var logistics = Fields.Get<GUIButton>(modebar, "_logisticsButton");
            var employees = Fields.Get<GUIButton>(modebar, "_employeesButton");

            construction.OnClick.Invoke();
            logistics.OnClick.Invoke();
            logistics.OnClick.Invoke();
            Assert.Equal(new[] { Modebar.ModeBarState.construction, Modebar.ModeBarState.logistics, Modebar.ModeBarState.collapsed }, modes);

            // Setting the state from outside changes the look only.
            modebar.SetState(Modebar.ModeBarState.employees, true);
            Assert.Equal(3, modes.Count);
            Assert.True(Fields.Get<GameObject>(modebar, "_employeesActive").activeSelf);
            Assert.False(Fields.Get<GameObject>(modebar, "_logisticsActive").activeSelf);

            modebar.SetGating(UIGatingManager.State.Construction | UIGatingManager.State.Research);
            Assert.True(construction.gameObject.activeSelf);
            Assert.False(logistics.gameObject.activeSelf);
            Assert.False(employees.gameObject.activeSelf);

            modebar.CurrentEmployeeCount = 4;
            Assert.Equal("4", Fields.Get<TextMeshProUGUI>(modebar, "_employeeCountText").text);
        }

        [Fact]
        public void TheModePanelCollapsesTheBarWhenClosedButNotWhenAnotherModeReplacesIt()
        {
            EngineHost.Reset();
            var modebar = Prefabs.Instantiate<Modebar>();
            modebar.Initialize();
            var modes = new List<Modebar.ModeBarState>();
            modebar.ModeChanged += modes.Add;
            var constructionActive = Fields.Get<GameObject>(modebar, "_constructionActive");
            var logisticsActive = Fields.Get<GameObject>(modebar, "_logisticsActive");

            // The status bar opens the mode's panel when the mode changes, closing the one before.
            GUIPanel open = null;
            modebar.ModeChanged += state =>
            {
                if (open != null)
                {
                    open.Close();
                }
                open = Prefabs.Instantiate<InventoryPanel>();
                modebar.SetCurrentPanel(open);
            };

            Fields.Get<GUIButton>(modebar, "_constructionButton").OnClick.Invoke();
            Fields.Get<GUIButton>(modebar, "_logisticsButton").OnClick.Invoke();
            Assert.True(logisticsActive.activeSelf);

            open.Close();
            Assert.False(logisticsActive.activeSelf);
            Assert.False(constructionActive.activeSelf);
            // Collapsing after a closed panel raises no mode change.
            Assert.Equal(new[] { Modebar.ModeBarState.construction, Modebar.ModeBarState.logistics }, modes);
        }
    }
}
