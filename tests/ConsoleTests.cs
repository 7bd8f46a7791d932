using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalroLio.Console;
using GalroLio.GUI;
using GalroLio.LuaScripting;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [console]: lines typed into the console run through ConsoleLogic, which calls the Lua command files of
    /// game/Mods/base/console, which run the command assets (cmd_*).
    /// </summary>
    [Collection("Engine")]
    public class ConsoleTests : IDisposable
    {
        private readonly GameRoot _root;
        private readonly ConsoleGUI _console;
        private readonly GUILongScrollList _output;

        /// <summary>
        /// The console as GameRoot.Initialize sets it up: a Lua environment with root, assets and sh, then the
        /// console prefab's Initialize. The root is a prefab (no Awake), so only what the prefab holds is there.
        /// </summary>
        public ConsoleTests()
        {
            EngineHost.DataPath = GameFolder.DataPath;

            _root = EngineHost.BuildPrefab(typeof(GameRoot)).GetComponent<GameRoot>();
            var luaEnv = new LuaScriptEnvironment();
            luaEnv.Initialize();
            luaEnv["root"] = _root;
            luaEnv["assets"] = _root.AssetCollection;
            new ScriptingHelpers(luaEnv);

            // The console prefab, a UI object: the builder's children for its fields (child 0 and 2 are taken as
            // the console panel and the resizer) and a log panel with its text, which the builder leaves out (TMP_Text
            // is abstract).
            GameObject console = EngineHost.BuildPrefab(typeof(RectTransform), typeof(ConsoleGUI));
            GameObject logPanel = EngineHost.BuildPrefab(typeof(RectTransform), typeof(__ConsoleLogPanel), typeof(TextMeshProUGUI));
            typeof(__ConsoleLogPanel).GetField("_logText", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(logPanel.GetComponent<__ConsoleLogPanel>(), logPanel.GetComponent<TextMeshProUGUI>());
            logPanel.transform.SetParent(console.transform, false);
            _console = console.GetComponent<ConsoleGUI>();
            _console.Initialize(new InputHandler(null), luaEnv);
            _output = console.GetComponentInChildren<GUILongScrollList>(true);
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        /// <summary>
        /// Types the line and presses Return; answers the console lines it printed (after the echo of the line)
        /// with their message types.
        /// </summary>
        private List<(ConsoleMsgType Type, string Text)> Enter(string line)
        {
            int first = _output.Count;
            _console.InputString(line);

            var lines = new List<(ConsoleMsgType, string)>();
            for (int i = first; i < _output.Count; i++)
            {
                _output[i].TryGetString(0, out string text);
                _output[i].TryGetUInt(0, out uint type);
                lines.Add(((ConsoleMsgType)type, text));
            }
            Assert.Equal((ConsoleMsgType.Log, line), lines[0]);
            lines.RemoveAt(0);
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
                var material = (Material)typeof(InfiniteGridRenderer).GetField("lineMaterial", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                return material.color;
            }
        }

        [Fact]
        public void GridWithANumberOrAColourTurnsTheGridOffAndOnInThatColour()
        {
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
            foreach (string command in commands)
            {
                var line = Assert.Single(Enter("?" + command));
                Assert.Matches("^" + command + "[ :]", line.Text);
            }

            Assert.Equal(new[] { (ConsoleMsgType.Error, "cannot disconnect: no connected session available.") }, Enter("!disconnect"));
            Assert.Equal(new[] { (ConsoleMsgType.Error, "'connect': too few arguments! 3 expected but only 2 passed.") }, Enter("!connect \"127.0.0.1\" 9090"));
            Assert.Empty(Enter("!list_settings"));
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
            Assert.Equal(new[] { (ConsoleMsgType.Success, "42") }, Enter("return 6 * 7, 8"));
            Assert.Equal(new[] { (ConsoleMsgType.Success, _root.MainCamera.name) }, Enter("return root.MainCamera.name"));

            var error = Enter("return nosuch.field");
            Assert.Equal(new[] { ConsoleMsgType.Error, ConsoleMsgType.Error }, error.Select(line => line.Type));
            Assert.EndsWith("attempt to index a nil value (global 'nosuch')", error[0].Text);
            Assert.Equal("Lua (at <no source>)", error[1].Text);
        }
    }
}
