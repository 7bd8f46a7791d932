using System;
using System.Collections.Generic;
using FlatBuffers;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// [menu]: the main menu's panels through the game's own code, on prefabs as the prefab builder fills them.
    /// </summary>
    [Collection("Engine")]
    public class MenuTests : IDisposable
    {
        public MenuTests()
        {
            EngineHost.Reset();
            EngineHost.DataPath = GameFolder.DataPath;
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        [Fact]
        public void ChangelogShowsTheShippedEntriesNewestFirstAndPages()
        {
            MainMenu_Changelog changelog = Prefabs.Instantiate<MainMenu_Changelog>();

            changelog.Initialize("changelog.json");
            // The entries' media load in coroutines; the shipped entries have none.
            EngineHost.RunFrame(0.02f);

            var entries = Fields.Get<MainMenu_Changelog_Entry[]>(changelog, "_changelogEntries");
            Assert.Equal(2, entries.Length);
            Assert.False(Fields.Get<TextMeshProUGUI>(changelog, "Text_Warning_Nodata").gameObject.activeSelf);
            Assert.False(Fields.Get<GUILoadingCogs>(changelog, "_loadingCogs").gameObject.activeSelf);
            Assert.Equal("2/2", Fields.Get<TextMeshProUGUI>(changelog, "_controlTextPageNumber").text);
            Assert.False(entries[0].gameObject.activeSelf);
            Assert.True(entries[1].gameObject.activeSelf);
            Assert.Equal("Savegames", Fields.Get<TextMeshProUGUI>(entries[1], "_logHeadline").text);
            // No picture: the image is hidden.
            Assert.False(Fields.Get<UnityEngine.UI.RawImage>(entries[1], "_logImage").gameObject.activeSelf);
            var next = Fields.Get<GUIButton>(changelog, "_controlBtnNextPage");
            var previous = Fields.Get<GUIButton>(changelog, "_controlBtnPrevPage");
            Assert.False(next.interactable);

            Buttons.Click(previous);

            Assert.Equal("1/2", Fields.Get<TextMeshProUGUI>(changelog, "_controlTextPageNumber").text);
            Assert.True(entries[0].gameObject.activeSelf);
            Assert.False(entries[1].gameObject.activeSelf);
            Assert.Equal("First playable build", Fields.Get<TextMeshProUGUI>(entries[0], "_logHeadline").text);
            Assert.False(previous.interactable);
            Assert.True(next.interactable);
        }

        [Fact]
        public void ChangelogWithoutItsFileShowsTheNoDataWarning()
        {
            MainMenu_Changelog changelog = Prefabs.Instantiate<MainMenu_Changelog>();

            changelog.Initialize("nosuchfile.json");

            Assert.True(Fields.Get<TextMeshProUGUI>(changelog, "Text_Warning_Nodata").gameObject.activeSelf);
        }

        [Fact]
        public void NewsTickerRunsTheShippedNewsAndFallsBackWithoutItsFile()
        {
            MainMenu_Newsticker ticker = Prefabs.Instantiate<MainMenu_Newsticker>();
            var text = Fields.Get<TextMeshProUGUI>(ticker, "NewsText");

            ticker.Initialize("newsticker.json");

            Assert.Equal(" +++ Welcome to the main menu +++ Two new challenges are open on the campaign map +++ ", text.text);
            // The clone that follows the text carries the same news.
            Assert.Equal(text.text, Fields.Get<TextMeshProUGUI>(ticker, "_cloneTextObj").text);

            ticker.Initialize("nosuchfile.json");

            Assert.Equal(" +++ Bad news, everyone: newsticker.json unreadable. +++ ", text.text);
        }

        private static engineflats.ProgressState Progress(float currentProgress, params float[] tiers)
        {
            byte[] table = StatePackets.Table(builder => engineflats.ProgressState.CreateProgressState(builder,
                engineflats.ProgressState.CreateTiersVector(builder, tiers), currentProgress));
            return engineflats.ProgressState.GetRootAsProgressState(new ByteBuffer(table));
        }

        [Fact]
        public void ChallengeMainBarColoursTheTrophiesOfTheReachedTiers()
        {
            ChallengeMainBar bar = Prefabs.Instantiate<ChallengeMainBar>();
            bar.Initialize();
            var trophies = new[] { "_mainBarItemTier1", "_mainBarItemTier2", "_mainBarItemTier3" };
            Func<int, bool> coloured = tier =>
            {
                var trophy = Fields.Get<ChallengeTrophyItem>(bar, trophies[tier]);
                return Fields.Get<UnityEngine.UI.Image>(trophy, "_trophy").sprite == Fields.Get<Sprite>(trophy, "_trophySpriteColored");
            };
            Assert.False(coloured(0));

            bar.UpdateMainBar(Progress(150f, 100f, 200f, 300f), false);
            Assert.Equal(new[] { true, false, false }, new[] { coloured(0), coloured(1), coloured(2) });

            // Lower is better: tiers 100, 60, 30 and a value of 45, sent as its distance below the first tier.
            bar.UpdateMainBar(Progress(100f - 45f, 100f, 60f, 30f), true);
            Assert.Equal(new[] { true, true, false }, new[] { coloured(0), coloured(1), coloured(2) });
        }
    }
}
