using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.StatePackets;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// What the HUD shows of the server's world, in a local session started as the player starts it.
    /// </summary>
    [Collection("Engine")]
    public class HudTests : PlayerRun
    {
        /// <summary>
        /// The disclaimer is dismissed before entering the game, because the menu's buttons stay
        /// hidden until it is gone.
        /// </summary>
        private SessionManager Playing()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton");
            return PlayerStart.ToMainGame(_root);
        }

        [Fact]
        public void TheStatusBarShowsTheServersGameDayAndItsWeekdayAsTheDaysPass()
        {
            // Days of a second.
            ChangeGameData(data => data["TuningValues"]["SecondsPerDay"] = 1);
            // The tuning change is made before Playing, so the session's world starts with
            // one-second days.
            Playing();
            TimeDisplay time = Object.FindObjectOfType<Statusbar>().Time;
            var date = Fields.Get<TextMeshProUGUI>(time, "_textDate");
            var weekday = Fields.Get<TextMeshProUGUI>(time, "_textWeekday");
            Assert.Equal(("Day 1", "Monday"), (date.text, weekday.text));

            // Weekdays cycle every seven days: day n shows weekday (n − 1) mod 7, so day 8 gives 7
            // mod 7 = 0, Monday again.
            foreach (var (dateText, weekdayText) in new[] { ("Day 2", "Tuesday"), ("Day 7", "Sunday"), ("Day 8", "Monday") })
            {
                // The test waits on the date and then reads the weekday, which checks that both
                // texts change in the same update.
                PlayerStart.RunUntil(() => date.text == dateText);
                Assert.Equal(weekdayText, weekday.text);
            }
        }

        [Fact]
        public void AWorkingCrafterShowsItsProcessFillingWithItsModulesIconUntilItStopsOrGoes()
        {
            SessionManager session = Playing();
            World world = _game.World;
            // A workbench with the first module selected, then at work.
            uint workbench = world.Build(session.Player.ID, 2, 2, 0, 100);
            world.SelectCraftingModule(session.Player.ID, workbench, 1);
            // Each call replaces the workbench's process state with a table holding the given byte
            // and publishes only that state type. Per the waits below, 1 shows the display and 0
            // hides it.
            System.Action<byte> process = state =>
            {
                world.SetState(workbench, StateType.ProcessStateType, Table(b => engineflats.ProcessState.CreateProcessState(b, state)));
                world.Publish(workbench, StateType.ProcessStateType);
            };
            process(1);
            PlayerStart.RunUntil(() => Object.FindObjectOfType<ProcessDisplay>() != null);
            ProcessDisplay display = Object.FindObjectOfType<ProcessDisplay>();
            var fill = Fields.Get<Image>(display, "_processImage");
            Assert.NotNull(fill.sprite);
            Assert.Same(session.GameDB.Modules.Find(1).Icon, fill.sprite);
            // The fill grows while the process state stays set, so waiting until it passes 0.1
            // shows that it advances.
            PlayerStart.RunUntil(() => fill.fillAmount > 0.1f);

            process(0);
            // A stopped process deactivates the display rather than destroying it, so the same
            // instance comes back when the process is set again.
            PlayerStart.RunUntil(() => !display.gameObject.activeSelf);
            process(1);
            PlayerStart.RunUntil(() => display.gameObject.activeSelf);

            world.Delete(workbench);
            // Deleting the entity destroys the display, and Unity's overloaded equality makes a
            // destroyed object compare equal to null.
            PlayerStart.RunUntil(() => display == null);
        }
    }
}
