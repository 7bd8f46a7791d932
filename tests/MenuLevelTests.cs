using System;
using System.Collections.Generic;
using System.IO;
using BackendStandIn;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Utilities.Localization;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [menu] J11: the campaign map's level overview and details, through the game's own code.
    /// </summary>
    [Collection("Engine")]
    public class MenuLevelTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "menu-" + Guid.NewGuid().ToString("N"));

        public MenuLevelTests()
        {
            EngineHost.Reset();
            EngineHost.DataPath = GameFolder.DataPath;
            Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_en.json");
            Backend.Register(_folder);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Directory.Delete(_folder, true);
        }

        // The dialog as the game's prefab has it: a title, a message and two buttons.
        private static ModalDialogPanel Dialog()
        {
            ModalDialogPanel dialog = Prefabs.Instantiate<ModalDialogPanel>();
            foreach (string text in new[] { "_title", "_message" })
            {
                var label = new GameObject(text, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                label.transform.SetParent(dialog.transform);
                Fields.Set(dialog, text, label);
            }
            Fields.Set(dialog, "_buttons", new[] { Prefabs.Instantiate<GUIButton>(), Prefabs.Instantiate<GUIButton>() });
            dialog.Initialize();
            return dialog;
        }

        [Fact]
        public void ALevelsDetailsShowItsDataAndStartOrContinueIt()
        {
            Dictionary<string, LevelData> levels = LevelDataLoader.LoadAllLevelData();
            LevelData challenge = levels["base/challenges/challenge01"];
            LevelOverview overview = Prefabs.Instantiate<LevelOverview>();
            var highscores = Fields.Get<ChallengeHighscores>(overview, "_highscores");
            // In the game's prefab the friends filter is a switch on a toggle.
            highscores.FriendsFilterToggle.gameObject.AddComponent<GUIToggle>();
            var details = Fields.Get<LevelDetails>(overview, "_challengeDetails");
            // Nested deeper than the builder goes: the goal item prefab is built on its own, and the prefab's three
            // trophies and three empty ones are given.
            Fields.Set(details, "_goalListItemPrefab",
                EngineHost.BuildPrefab(typeof(RectTransform), typeof(ChallengeGoalItem)).GetComponent<ChallengeGoalItem>());
            foreach (string trophies in new[] { "_rankTrophies", "_rankTrophiesEmpty" })
            {
                Fields.Set(details, trophies, new[] { new GameObject(), new GameObject(), new GameObject() });
            }
            ModalDialogPanel dialog = Dialog();
            // The menu scene's camera, which the dialog blurs.
            new GameObject("camera", typeof(Camera), typeof(SuperBlur.SuperBlur));
            var started = new List<LevelData>();
            var continued = new List<string>();
            int closed = 0;
            overview.Initialize(AssetCollections.Empty(), () => { }, started.Add, continued.Add, () => closed++, overview, dialog);
            overview.UpdateChallengeData(levels);

            overview.SetSelectedLevel(CampaignMap_Level.Type.Challenge, challenge.ScriptName, true);
            for (int i = 0; i < 3; i++)
            {
                EngineHost.RunFrame(0.02f);
            }

            Assert.Equal(challenge.Title, Fields.Get<TextMeshProUGUI>(details, "_title").text);
            Assert.Equal(challenge.Description, Fields.Get<TextMeshProUGUI>(details, "_description").text);
            Assert.Equal(challenge.Goals.Length, Fields.Get<GUIList<ChallengeGoalItem>>(details, "_goalsList").Count);
            Assert.Equal(challenge.Metrics.Description, Fields.Get<TextMeshProUGUI>(details, "_conditionGoalDescription").text);
            Assert.Equal(Localizer.Instance["G_Challenge"], Fields.Get<TextMeshProUGUI>(overview, "_bannerTitle").text);
            // The stand-in's highscore tables are empty: no rank.
            Assert.Equal(Localizer.Instance["MM_NoRank"], Fields.Get<TextMeshProUGUI>(details, "_rankLabel").text);
            Assert.False(highscores.BtnShowRank.interactable);
            // Without the level's savegame it can only be started, at once.
            var continueButton = Fields.Get<GUIButton>(details, "_continueBtn");
            Assert.False(continueButton.gameObject.activeSelf);
            Buttons.Click(Fields.Get<GUIButton>(details, "_startBtn"));
            Assert.Equal(new[] { challenge }, started);
            Assert.Equal(1, closed);

            // With its savegame it can be continued, and starting again asks first.
            Savegames.Write(challenge.Savegame, 1f, DateTime.UtcNow, new byte[0]);
            overview.SetSelectedLevel(CampaignMap_Level.Type.Challenge, challenge.ScriptName, true);
            Assert.True(continueButton.gameObject.activeSelf);
            Buttons.Click(continueButton);
            Assert.Equal(new[] { challenge.Savegame }, continued);
            Buttons.Click(Fields.Get<GUIButton>(details, "_startBtn"));
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Single(started);
            Buttons.Click(Fields.Get<GUIButton[]>(dialog, "_buttons")[0]);
            Assert.Equal(2, started.Count);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void ALevelWithoutDataCannotBeStarted()
        {
            LevelOverview overview = Prefabs.Instantiate<LevelOverview>();
            Fields.Get<ChallengeHighscores>(overview, "_highscores").FriendsFilterToggle.gameObject.AddComponent<GUIToggle>();
            overview.Initialize(AssetCollections.Empty(), () => { }, level => { }, file => { }, () => { }, overview, Dialog());
            overview.UpdateChallengeData(LevelDataLoader.LoadAllLevelData());

            overview.SetSelectedLevel(CampaignMap_Level.Type.Campaign, "base/campaign/nosuchlevel", true);

            Assert.False(Fields.Get<GUIButton>(Fields.Get<LevelDetails>(overview, "_challengeDetails"), "_startBtn").interactable);
        }
    }
}
