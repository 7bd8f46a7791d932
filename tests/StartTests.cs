using System;
using System.IO;
using BackendStandIn;
using GalroLio;
using GalroLio.GUI;
using PlayerStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [start-1]: the start as the player runs it, from scene 0 through the scene table, with the lines a terminal
    /// would type.
    /// </summary>
    [Collection("Engine")]
    public class StartTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

        public StartTests()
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
        public void AProfileIsMadeAtTheStartAndTheMainMenuAppears()
        {
            Start.ToMainMenu();

            Assert.Null(UnityEngine.Object.FindObjectOfType<ProfileSelection>());
            Assert.Equal(0, PlayerPrefs.GetInt("lastprofile"));
            Assert.Equal("Acme Toys", ProfileHelper.GetStringValue("companyname", ""));
            Assert.Equal("Ada", ProfileHelper.GetStringValue("charname", ""));
        }
    }
}
