/*
 * The tests start the game at the main menu with the console setting on, open the console with its
 * key, and keep the console's output list. Each test types lines through Enter, which reads back
 * every row added since the line was typed, drops the echo, and returns type and text pairs. Grid
 * reads the camera's grid object, and GridColor reads the grid renderer's static line material by
 * reflection, so asserts see what the grid command set. Two tests enter the main game first and
 * click the console's input field again before typing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using engineflats;
using GalroLio;
using GalroLio.Console;
using GalroLio.GUI;
using UnityEngine;
using Xunit;
using MessageType = GalroLio.Backend.MessageType;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The game started as `console=true` starts it; lines typed into the console (opened with its key) run
    /// through ConsoleLogic, which calls the Lua command files of game/Mods/base/console, which run the command assets
    /// (cmd_*). The console draws its answers in its output list only, which the tests read.
    /// </summary>
    [Collection("Engine")]
    public class ConsoleTests : PlayerRun
    {
        /// <summary>
        /// Read only by index and count; each row holds its message type as uint field 0 and its
        /// text as string field 0.
        /// </summary>
        private readonly GUILongScrollList _output;

        /// <summary>
        /// Each test gets a fresh game at the main menu with the console already open, so the tests
        /// start typing lines straight away.
        /// </summary>
        public ConsoleTests()
        {
            _root = PlayerStart.ToMainMenuWith("console=true");
            PlayerStart.Type("<BackQuote>");
            _output = Fields.Get<GUILongScrollList>(Object.FindObjectOfType<ConsoleGUI>(), "_outputList");
        }

        /// <summary>
        /// Types the line and presses Return; answers the console lines it printed (after the echo of the line,
        /// which an empty line has not) with their message types.
        /// </summary>
        private List<(ConsoleMsgType Type, string Text)> Enter(string line)
        {
            // Rows printed before this line are not read: with 10 rows already there, only rows
            // from index 10 on are returned.
            int first = _output.Count;
            PlayerStart.Type(line);

            var lines = new List<(ConsoleMsgType, string)>();
            for (int i = first; i < _output.Count; i++)
            {
                _output[i].TryGetString(0, out string text);
                _output[i].TryGetUInt(0, out uint type);
                lines.Add(((ConsoleMsgType)type, text));
            }
            // An empty line prints no echo, so the first row is checked and removed only when the
            // line has text; that echo must be a Log row with the exact line, or the test fails.
            if (line.Length > 0)
            {
                Assert.Equal((ConsoleMsgType.Log, line), lines[0]);
                lines.RemoveAt(0);
            }
            return lines;
        }

        private GameObject Grid
        {
            get { return _root.MainCamera.GridRenderer.gameObject; }
        }

        private static Color GridColor
        {
            get
            {
                // lineMaterial is a private static field, so GetValue takes null for the instance;
                // if the field is renamed, GetField returns null and this line throws.
                var material = (Material)typeof(InfiniteGridRenderer).GetField("lineMaterial", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                return material.color;
            }
        }

        [Fact]
        public void GridWithANumberOrAColourTurnsTheGridOffAndOnInThatColour()
        {
            // A number of 0 turns the grid off and prints nothing; a colour string turns it back
            // on, #FF000080 giving alpha 128/255 and a six-digit colour full alpha.
            Assert.Empty(Enter("!grid 0"));
            Assert.False(Grid.activeSelf);

            Assert.Empty(Enter("!grid \"#FF000080\""));
            Assert.True(Grid.activeSelf);
            Assert.Equal(new Color(1f, 0f, 0f, 128f / 255f), GridColor);

            Assert.Empty(Enter("!grid \"#00FF00\""));
            Assert.Equal(new Color(0f, 1f, 0f, 1f), GridColor);
        }

        [Fact]
        public void GridWithABadArgumentSaysSoAndLeavesTheGrid()
        {
            // The grid is turned off first, so the failing lines below can show that they leave it
            // off.
            Enter("!grid 0");

            Assert.Equal(new[] { (ConsoleMsgType.Error, "'grid': could not parse value or color argument 'reddish'.") }, Enter("!grid \"reddish\""));
            Assert.False(Grid.activeSelf);

            Assert.Equal(new[] { (ConsoleMsgType.Error, "'grid': too few arguments! 1 expected but only 0 passed.") }, Enter("!grid"));
            Assert.False(Grid.activeSelf);
        }

        [Fact]
        public void HelpPrintsTheCommandsDescription()
        {
            var lines = Enter("?grid");

            var line = Assert.Single(lines);
            Assert.Equal(ConsoleMsgType.Info, line.Type);
            Assert.StartsWith("grid <number|colour>: a number above 0 shows the grid", line.Text);
        }

        [Fact]
        public void EveryCommandAssetIsReachableFromTheConsole()
        {
            string[] commands = { "connect", "disconnect", "grid", "inputrx", "list_logs", "list_lookparts", "list_settings", "server_start", "server_stop", "set_look" };
            // Each command's help line must start with its name followed by a space or a colon.
            foreach (string command in commands)
            {
                var line = Assert.Single(Enter("?" + command));
                Assert.Matches("^" + command + "[ :]", line.Text);
            }

            // Both commands are run with arguments that fail: no session for disconnect, and two
            // of connect's three arguments.
            Assert.Equal(new[] { (ConsoleMsgType.Error, "cannot disconnect: no connected session available.") }, Enter("!disconnect"));
            Assert.Equal(new[] { (ConsoleMsgType.Error, "'connect': too few arguments! 3 expected but only 2 passed.") }, Enter("!connect \"127.0.0.1\" 9090"));
        }

        [Fact]
        public void ListSettingsPrintsANameAndValueALineAndListLogsItsLoggers()
        {
            var settings = Enter("!list_settings");
            // One line per settings field, each name padded to 16 characters before its value.
            Assert.Equal((int)SettingFields.FieldCount, settings.Count);
            Assert.Contains((ConsoleMsgType.Info, string.Format("{0, -16} {1}", "console", "true")), settings);

            // With neither log_messages nor log_states set, GameRoot makes no file logger.
            Assert.Equal(new[] { (ConsoleMsgType.Error, "No FileLogger object found!") }, Enter("!list_logs"));
        }

        [Fact]
        public void SetLookInASessionSendsTheLookWithTheProfilesColours()
        {
            // The clicks that start the game take the focus from the console's field; the player clicks it again.
            PlayerStart.ToMainGame(_root);
            PlayerStart.Type(">Console(Clone)/Panel/Input");

            // The second body with its hair, blouse and skirt.
            Assert.Empty(Enter("!set_look 1 3 4 5"));

            // The last look message sent is read; hair, skin and palette take profile colours 1, 0
            // and 2 in that order.
            var look = SetPlayerCharacterLookMessage.GetRootAsSetPlayerCharacterLookMessage(_server.Messages(MessageType.SetPlayerCharacterLookMessage).Last());
            ushort[] colours = ProfileHelper.GetUshortArray("charcolors");
            Assert.Equal(1, look.CharacterType);
            Assert.Equal(new ushort[] { 3, 4, 5 }, look.GetCharacterLookPartsArray());
            Assert.Equal((colours[1], colours[0], colours[2]), (look.HairColor, look.SkinColor, look.ColorPalette));
            // The world's player wears it.
            CharacterMesh mesh = Fields.Get<CharacterMesh>(_root.CurrentSession.Player.Object.GetComponentInChildren<CharacterBase>(), "_character");
            // The world's character changes only once the look comes back from the server, so the
            // test waits for type 1.
            PlayerStart.RunUntil(() => mesh.CharacterType == 1);
            Assert.Equal(new ushort[] { 3, 4, 5 }, mesh.LookParts.Select(part => part.Id));
        }

        [Fact]
        public void TheModulesForProductsAreThoseThatGoOnAProductsGrid()
        {
            PlayerStart.ToMainGame(_root);
            PlayerStart.Type(">Console(Clone)/Panel/Input");
            Assert.Empty(Enter("import 'GalroLio.Console'"));

            // The game data's two modules each take a cell of the grid.
            var rows = Enter("GameObject.FindObjectOfType(luanet.ctype(ConsoleGUI)).ListOut:ListModules(root.CurrentSession.GameDB, true)");
            // Skip(2) drops the first two rows before the module rows; trailing padding is
            // trimmed.
            Assert.Equal(new[] { "1     Wooden Case", "2     Motor" }, rows.Skip(2).Select(row => row.Text.TrimEnd()));
        }

        [Fact]
        public void AnUnknownCommandIsReported()
        {
            Assert.Equal(new[] { (ConsoleMsgType.Error, "No such command found: 'nosuch'") }, Enter("!nosuch 1 2"));
            Assert.Equal(new[] { (ConsoleMsgType.Error, "No such command found: 'nosuch'") }, Enter("?nosuch"));
        }

        [Fact]
        public void ALuaLinePrintsItsFirstResult()
        {
            // Only the first result is printed, so 6 * 7 gives 42 and the 8 is dropped.
            Assert.Equal(new[] { (ConsoleMsgType.Success, "42") }, Enter("return 6 * 7, 8"));
            Assert.Equal(new[] { (ConsoleMsgType.Success, _root.MainCamera.name) }, Enter("return root.MainCamera.name"));

            var error = Enter("return nosuch.field");
            // A Lua error gives two error rows: the message, then where it came from.
            Assert.Equal(new[] { ConsoleMsgType.Error, ConsoleMsgType.Error }, error.Select(line => line.Type));
            Assert.EndsWith("attempt to index a nil value (global 'nosuch')", error[0].Text);
            Assert.Equal("Lua (at <no source>)", error[1].Text);
        }

        [Fact]
        public void ALineWithNoResultPrintsNothingAndTheConsoleTakesTheNextLine()
        {
            Assert.Empty(Enter(""));
            // An assignment returns nothing, so it prints nothing, and the global it sets is still
            // there for the next line.
            Assert.Empty(Enter("x = 5"));
            Assert.Equal(new[] { (ConsoleMsgType.Success, "5") }, Enter("return x"));
        }
    }
}
