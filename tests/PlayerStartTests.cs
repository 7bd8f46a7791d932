using System;
using System.IO;
using BackendStandIn;
using PlayerStandIn;
using UnityEngine;
using Utilities.Localization;
using Xunit;

namespace Tests
{
    [Collection("Engine")]
    public class PlayerStartTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "player-start-" + Guid.NewGuid().ToString("N"));

        public PlayerStartTests()
        {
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
            File.WriteAllText(other, "{ \"HELLO\": \"Hello\" }");
            Localizer.Instance.LoadLanguageJson(other);

            Scenes.Install();
            EngineHost.LoadScene(0);
            int frames = 0;
            while (!Scenes.EndRequested && frames < 600)
            {
                EngineHost.RunFrame(1f / 60f);
                frames++;
            }

            Assert.True(Scenes.EndRequested);
            Assert.Equal("en", Localizer.Instance.CurrentLanguage);
            Assert.Equal("Master volume", Localizer.Instance["SET_Master"]);
            Assert.Equal("HELLO", Localizer.Instance["HELLO"]);
        }
    }
}
