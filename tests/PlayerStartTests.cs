using System;
using System.IO;
using BackendStandIn;
using PlayerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utilities.Localization;
using Xunit;

namespace Tests
{
    [Collection("Engine")]
    public class PlayerStartTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own folder, so files written by one test are
        /// never read by another.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "player-start-" + Guid.NewGuid().ToString("N"));

        public PlayerStartTests()
        {
            // Reset comes before the paths are set, so nothing an earlier test left in the host
            // carries over into this one.
            EngineHost.Reset();
            EngineHost.DataPath = GameFolder.DataPath;
            EngineHost.PersistentDataPath = _folder;
            Backend.Register(Path.Combine(_folder, "backend"));
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SceneZeroLoadsTheEnglishTextAndThePreloaderAsksForSceneOne()
        {
            // Texts of another file first, so that the English ones can only come from the start.
            string other = Path.Combine(_folder, "other.json");
            // "HELLO" exists only in this earlier file, so the last assertion proves that loading
            // English replaced this table instead of merging with it.
            File.WriteAllText(other, "{ \"HELLO\": \"Hello\" }");
            Localizer.Instance.LoadLanguageJson(other);

            Scenes.Install();
            EngineHost.LoadScene(0);
            // The platform started: its error does not show.
            var start = UnityEngine.Object.FindObjectOfType<PreInitializer>();
            Assert.True(start.PlatformInitialized);
            Assert.False(Fields.Get<GameObject>(start, "PlatformErrorMessage").activeSelf);
            int frames = 0;
            // 600 frames of 1/60 s are ten simulated seconds. If GameRoot never appears, the loop
            // still ends, and the assertion below fails instead of the test hanging.
            while (!SceneManager.GetSceneByName("GameRoot").IsValid() && frames < 600)
            {
                EngineHost.RunFrame(1f / 60f);
                frames++;
            }

            Assert.True(SceneManager.GetSceneByName("GameRoot").IsValid());
            Assert.Equal("en", Localizer.Instance.CurrentLanguage);
            Assert.Equal("Master volume", Localizer.Instance["SET_Master"]);
            // A key missing from the current language is expected to come back as the key itself.
            Assert.Equal("HELLO", Localizer.Instance["HELLO"]);
        }
    }
}
