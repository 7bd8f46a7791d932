using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BackendStandIn;
using GalroLio;
using GalroLio.Assets;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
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
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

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

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        private static T Instantiate<T>() where T : Component
        {
            GameObject prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(T));
            // The outline ripple of a button is an Image in the game's button prefab.
            foreach (GUIButton button in prefab.GetComponentsInChildren<GUIButton>(true))
            {
                Field<RectTransform>(button, "_outlineBorderRect").gameObject.AddComponent<UnityEngine.UI.Image>();
            }
            return UnityEngine.Object.Instantiate(prefab).GetComponent<T>();
        }

        // The asset collection as Unity loads it: no sprites, so lookups give the default.
        private static AssetCollection NoAssets()
        {
            var assets = ScriptableObject.CreateInstance<AssetCollection>();
            assets.Sprites = new SpriteAssetList { Assets = new List<SpriteAsset>() };
            ((ISerializationCallbackReceiver)assets.Sprites).OnAfterDeserialize();
            return assets;
        }

        // The dialog as the game's prefab has it: a title, a message and two buttons.
        private static ModalDialogPanel Dialog()
        {
            ModalDialogPanel dialog = Instantiate<ModalDialogPanel>();
            foreach (string text in new[] { "_title", "_message" })
            {
                var label = new GameObject(text, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                label.transform.SetParent(dialog.transform);
                typeof(ModalDialogPanel).GetField(text, Private).SetValue(dialog, label);
            }
            typeof(ModalDialogPanel).GetField("_buttons", Private).SetValue(dialog, new[] { Instantiate<GUIButton>(), Instantiate<GUIButton>() });
            dialog.Initialize();
            return dialog;
        }

        private static void Click(GUIButton button)
        {
            button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        }

        [Fact]
        public void ALevelsDetailsShowItsDataAndStartOrContinueIt()
        {
            Dictionary<string, LevelData> levels = LevelDataLoader.LoadAllLevelData();
            LevelData challenge = levels["base/challenges/challenge01"];
            LevelOverview overview = Instantiate<LevelOverview>();
            var highscores = Field<ChallengeHighscores>(overview, "_highscores");
            // In the game's prefab the friends filter is a switch on a toggle.
            highscores.FriendsFilterToggle.gameObject.AddComponent<GUIToggle>();
            var details = Field<LevelDetails>(overview, "_challengeDetails");
            // Nested deeper than the builder goes: the goal item prefab is built on its own, and the prefab's three
            // trophies and three empty ones are given.
            typeof(LevelDetails).GetField("_goalListItemPrefab", Private).SetValue(details,
                EngineHost.BuildPrefab(typeof(RectTransform), typeof(ChallengeGoalItem)).GetComponent<ChallengeGoalItem>());
            foreach (string trophies in new[] { "_rankTrophies", "_rankTrophiesEmpty" })
            {
                typeof(LevelDetails).GetField(trophies, Private).SetValue(details, new[] { new GameObject(), new GameObject(), new GameObject() });
            }
            ModalDialogPanel dialog = Dialog();
            // The menu scene's camera, which the dialog blurs.
            new GameObject("camera", typeof(Camera), typeof(SuperBlur.SuperBlur));
            var started = new List<LevelData>();
            var continued = new List<string>();
            int closed = 0;
            overview.Initialize(NoAssets(), () => { }, started.Add, continued.Add, () => closed++, overview, dialog);
            overview.UpdateChallengeData(levels);

            overview.SetSelectedLevel(CampaignMap_Level.Type.Challenge, challenge.ScriptName, true);
            for (int i = 0; i < 3; i++)
            {
                EngineHost.RunFrame(0.02f);
            }

            Assert.Equal(challenge.Title, Field<TextMeshProUGUI>(details, "_title").text);
            Assert.Equal(challenge.Description, Field<TextMeshProUGUI>(details, "_description").text);
            Assert.Equal(challenge.Goals.Length, Field<GUIList<ChallengeGoalItem>>(details, "_goalsList").Count);
            Assert.Equal(challenge.Metrics.Description, Field<TextMeshProUGUI>(details, "_conditionGoalDescription").text);
            Assert.Equal(Localizer.Instance["G_Challenge"], Field<TextMeshProUGUI>(overview, "_bannerTitle").text);
            // The stand-in's highscore tables are empty: no rank.
            Assert.Equal(Localizer.Instance["MM_NoRank"], Field<TextMeshProUGUI>(details, "_rankLabel").text);
            Assert.False(highscores.BtnShowRank.interactable);
            // Without the level's savegame it can only be started, at once.
            var continueButton = Field<GUIButton>(details, "_continueBtn");
            Assert.False(continueButton.gameObject.activeSelf);
            Click(Field<GUIButton>(details, "_startBtn"));
            Assert.Equal(new[] { challenge }, started);
            Assert.Equal(1, closed);

            // With its savegame it can be continued, and starting again asks first.
            Savegames.Write(challenge.Savegame, 1f, DateTime.UtcNow, new byte[0]);
            overview.SetSelectedLevel(CampaignMap_Level.Type.Challenge, challenge.ScriptName, true);
            Assert.True(continueButton.gameObject.activeSelf);
            Click(continueButton);
            Assert.Equal(new[] { challenge.Savegame }, continued);
            Click(Field<GUIButton>(details, "_startBtn"));
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Single(started);
            Click(Field<GUIButton[]>(dialog, "_buttons")[0]);
            Assert.Equal(2, started.Count);
            Assert.False(dialog.gameObject.activeSelf);
        }

        [Fact]
        public void ALevelWithoutDataCannotBeStarted()
        {
            LevelOverview overview = Instantiate<LevelOverview>();
            Field<ChallengeHighscores>(overview, "_highscores").FriendsFilterToggle.gameObject.AddComponent<GUIToggle>();
            overview.Initialize(NoAssets(), () => { }, level => { }, file => { }, () => { }, overview, Dialog());
            overview.UpdateChallengeData(LevelDataLoader.LoadAllLevelData());

            overview.SetSelectedLevel(CampaignMap_Level.Type.Campaign, "base/campaign/nosuchlevel", true);

            Assert.False(Field<GUIButton>(Field<LevelDetails>(overview, "_challengeDetails"), "_startBtn").interactable);
        }
    }
}
