/*
 * Checks the game's start-up pieces on their own: GameSettings reading command-line arguments, the
 * Localizer loading JSON texts, and a GlobalSettings value going through its apply, revert and
 * accept cycle, with PlayerPrefs written to a temporary folder and read back. GameFolder finds the
 * repository's game data by walking up from the test binaries. Every class is in the xUnit
 * "Engine" collection, so they run one after another rather than in parallel, and static engine
 * state is not shared between tests running at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Utilities.Localization;
using Xunit;

namespace Tests
{
    internal static class GameFolder
    {
        /// <summary>
        /// game/Data of the repository: the folder holding Assembly-CSharp.csproj, found above the
        /// test assembly.
        /// </summary>
        public static string DataPath
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                // Climbs one parent directory at a time from the test assembly's folder until one
                // holds the project file; the game data sits at game/Data below that folder.
                while (!File.Exists(Path.Combine(dir.FullName, "Assembly-CSharp.csproj")))
                {
                    dir = dir.Parent;
                }
                return Path.Combine(dir.FullName, "game", "Data");
            }
        }
    }

    [Collection("Engine")]
    public class GameSettingsTests
    {
        [Fact]
        public void CommandLineKeyValuesBareKeysAndDefaults()
        {
            // The real arguments are saved so that finally can put them back for later tests, even
            // when Initialize throws.
            string[] original = Environment.GetCommandLineArgs();
            try
            {
                // As in Environment.GetCommandLineArgs, element 0 is the program path; the others
                // are key=value pairs or bare keys, in mixed case.
                CommandLine.Set("/game/player", "Console=TRUE", "width=1280", "height=720", "fullscreen");
                // Initialize must run while the fake arguments are in place. The asserts below
                // read the values it stored, so restoring the arguments afterwards does not change
                // what they see.
                GameSettings.Initialize();
            }
            finally
            {
                CommandLine.Set(original);
            }

            // key=value, lower-cased
            Assert.Equal("true", GameSettings.GetSetting(SettingFields.console));
            Assert.Equal("1280", GameSettings.GetSetting(SettingFields.width));
            // GetSetting also takes a plain string key, here the same name as the SettingFields
            // member.
            Assert.Equal("720", GameSettings.GetSetting("height"));
            // a bare key is there with an empty value
            Assert.True(GameSettings.SettingExists(SettingFields.fullscreen));
            Assert.Equal(string.Empty, GameSettings.GetSetting(SettingFields.fullscreen));
            // settings not on the command line keep their defaults
            Assert.Equal("false", GameSettings.GetSetting(SettingFields.log_messages));
            Assert.Equal("true", GameSettings.GetSetting(SettingFields.start_srv));
            Assert.Equal("#00000000", GameSettings.GetSetting(SettingFields.grid));
            Assert.Equal(string.Empty, GameSettings.GetSetting(SettingFields.display));
            // unknown settings are empty
            Assert.False(GameSettings.SettingExists("nosuchsetting"));
            Assert.Equal(string.Empty, GameSettings.GetSetting("nosuchsetting"));
        }
    }

    [Collection("Engine")]
    public class LocalizerTests
    {
        [Fact]
        public void ShippedEnglishFileLoadsAndMissingKeyComesBackAsItself()
        {
            // Loads the shipped English file from game/Data/StreamingAssets.
            Localizer.Instance.LoadLanguageJson(Path.Combine(GameFolder.DataPath, "StreamingAssets", "galrolioBase_en.json"));

            Assert.True(Localizer.Instance.Count > 0);
            Assert.Equal("Master volume", Localizer.Instance["SET_Master"]);
            Assert.Equal("Cancel", Localizer.Instance["BTN_Cancel"]);
            // A missing key comes back as the key itself, so an untranslated label shows its
            // identifier instead of failing.
            Assert.Equal("NO_SUCH_KEY", Localizer.Instance["NO_SUCH_KEY"]);
        }

        [Fact]
        public void LoadingAFileReplacesTheTexts()
        {
            string file = Path.Combine(Path.GetTempPath(), "loc-" + Guid.NewGuid().ToString("N") + ".json");
            // The file has only two keys, so a Count of 2 shows that loading replaced the earlier
            // texts instead of merging with them.
            File.WriteAllText(file, "{ \"HELLO\": \"Hello\", \"BYE\": \"Goodbye\" }");
            try
            {
                Localizer.Instance.LoadLanguageJson(file);

                Assert.Equal(2, Localizer.Instance.Count);
                Assert.Equal("Goodbye", Localizer.Instance["BYE"]);
                // Whatever an earlier load left behind, SET_Master is not among these two keys, so
                // it comes back as itself.
                Assert.Equal("SET_Master", Localizer.Instance["SET_Master"]);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }

    [Collection("Engine")]
    public class GlobalSettingsTests : IDisposable
    {
        private readonly string _prefsFolder = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N"));

        public GlobalSettingsTests()
        {
            // Reset comes first so no engine state from another test leaks in. Persistent data,
            // where PlayerPrefs are kept, then points to a folder of this test alone.
            EngineHost.Reset();
            EngineHost.PersistentDataPath = _prefsFolder;
        }

        public void Dispose()
        {
            EngineHost.Reset();
            if (Directory.Exists(_prefsFolder))
            {
                Directory.Delete(_prefsFolder, true);
            }
        }

        [Fact]
        public void UIScaleAppliedRevertedAcceptedAndReadAgain()
        {
            GlobalSettings.LoadSettings();
            var changed = new List<float>();
            var applied = new List<float>();
            GlobalSettings.UIScale.OnChanged += changed.Add;
            GlobalSettings.UIScale.OnApplied += applied.Add;

            GlobalSettings.UIScale.Value = 0.8f;
            // Apply with the new value 0.8 fires OnChanged once and leaves the change pending,
            // which CanRevert reports.
            GlobalSettings.UIScale.Apply();
            Assert.True(GlobalSettings.UIScale.CanRevert);
            Assert.Equal(new[] { 0.8f }, changed);

            // Revert returns to the last accepted value, 1, and fires OnChanged again with it.
            GlobalSettings.UIScale.Revert();
            Assert.False(GlobalSettings.UIScale.CanRevert);
            Assert.Equal(1f, GlobalSettings.UIScale.Value);
            Assert.Equal(new[] { 0.8f, 1f }, changed);

            GlobalSettings.UIScale.Value = 0.9f;
            GlobalSettings.UIScale.Apply();
            // the second Apply accepts the change
            GlobalSettings.UIScale.Apply();
            Assert.False(GlobalSettings.UIScale.CanRevert);
            Assert.Equal(new[] { 0.8f, 1f, 0.9f }, changed);
            // OnApplied fires on every Apply, so it gets 0.9 twice. OnChanged got 0.9 only once,
            // because the second Apply did not change the value.
            Assert.Equal(new[] { 0.8f, 1f, 0.9f, 0.9f }, applied);
            // one applied and not accepted is not kept
            GlobalSettings.UIScale.Value = 1.2f;
            GlobalSettings.UIScale.Apply();

            // a new run: PlayerPrefs are read again from their file
            EngineHost.Reset();
            EngineHost.PersistentDataPath = _prefsFolder;
            GlobalSettings.LoadSettings();
            // After the reload the value is 0.9, the last accepted one; the 1.2 that was applied
            // but never accepted was not stored.
            Assert.Equal(0.9f, GlobalSettings.UIScale.Value);
        }
    }
}
