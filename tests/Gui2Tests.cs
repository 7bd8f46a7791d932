using GalroLio;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The toggles of the game's panels (the construction panel's modes), in a local session started as the player
    /// starts it.
    /// </summary>
    [Collection("Engine")]
    public class Gui2Tests : PlayerRun
    {
        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            return PlayerStart.ToMainGame(_root);
        }

        [Fact]
        public void TheConstructionModeTogglesSwitchTheModeAndLabelOnlyWhenItChanges()
        {
            SessionManager session = Playing();
            ConstructionModeData mode = session.GameState.MainGame.InteractionState.Construction.ConstructionModeData;
            int changes = 0;
            mode.Changed += () => changes++;
            PlayerStart.Type(">ModeBar/_constructionButton");
            var toggles = Fields.Get<ConstructionPanel_ModeToggle>(Object.FindObjectOfType<ConstructionPanel>(), "_modeToggle");
            GUIToggle place = Fields.Get<GUIToggle>(toggles, "_togglePlace");
            GUIToggle demolish = Fields.Get<GUIToggle>(toggles, "_toggleDemolish");
            GUIToggle move = Fields.Get<GUIToggle>(toggles, "_toggleMove");
            System.Func<(bool, bool, bool)> labels = () =>
                (place.GetLabel().gameObject.activeSelf, demolish.GetLabel().gameObject.activeSelf, move.GetLabel().gameObject.activeSelf);
            Assert.True(place.isOn);
            Assert.Equal((true, false, false), labels());

            PlayerStart.Type(">_modeToggle/_toggleDemolish");
            Assert.True(mode.IsDeconstructingBuildable);
            Assert.True(demolish.isOn);
            Assert.Equal((false, true, false), labels());
            int afterDemolish = changes;

            // A click on the mode's own toggle changes nothing.
            PlayerStart.Type(">_modeToggle/_toggleDemolish");
            Assert.True(mode.IsDeconstructingBuildable);
            Assert.Equal((false, true, false), labels());
            Assert.Equal(afterDemolish, changes);

            PlayerStart.Type(">_modeToggle/_toggleMove");
            Assert.True(mode.IsPickingBuildbableForMovement);
            Assert.Equal((false, false, true), labels());
            PlayerStart.Type(">_modeToggle/_togglePlace");
            Assert.True(mode.IsNoMode);
            Assert.Equal((true, false, false), labels());
        }
    }
}
