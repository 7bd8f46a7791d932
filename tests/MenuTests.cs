using System;
using System.IO;
using BackendStandIn;
using GalroLio;
using GalroLio.Backend;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// What the main menu shows beside its buttons, and the challenge bar of a challenge started from the
    /// campaign map, as the player starts the game.
    /// </summary>
    [Collection("Engine")]
    public class MenuTests : PlayerRun
    {
        [Fact]
        public void AGameWithoutItsChangelogFolderShowsTheNoDataWarningAndTheTickersFallback()
        {
            // The game's folder as installed, less the changelog folder.
            string game = Path.Combine(_folder, "game");
            Directory.CreateDirectory(Path.Combine(game, "Data"));
            Directory.CreateSymbolicLink(Path.Combine(game, "Data", "StreamingAssets"), Path.Combine(GameFolder.DataPath, "StreamingAssets"));
            foreach (string part in new[] { "Mods", "manifest" })
            {
                Directory.CreateSymbolicLink(Path.Combine(game, part), Path.Combine(GameFolder.DataPath, "..", part));
            }
            EngineHost.DataPath = Path.Combine(game, "Data");

            _root = PlayerStart.ToMainMenu();

            Assert.True(Fields.Get<TextMeshProUGUI>(Fields.Get<MainMenu_Changelog>(_root.MainMenu, "_changelog"), "Text_Warning_Nodata").gameObject.activeSelf);
            Assert.Equal(" +++ Bad news, everyone: newsticker.json unreadable. +++ ",
                Fields.Get<TextMeshProUGUI>(Fields.Get<MainMenu_Newsticker>(_root.MainMenu, "_newsticker"), "NewsText").text);
        }

        [Fact]
        public void AChallengesBarColoursTheTrophiesOfTheTiersItsProgressReached()
        {
            _root = PlayerStart.ToMainMenu();
            PlayerStart.Type(">_disclaimerBoxButton", ">_levelsBtn");
            var map = Fields.Get<MenuMapManager>(_root.MainMenu, "_menuMapManager");
            PlayerStart.RunUntil(() => Fields.Get<MenuMapState>(map, "_currentMapType") == MenuMapState.CampaignMap);
            // The first challenge (more credits are better) on the map, and its start.
            PlayerStart.Type("@1.5,0 click", ">_challengeDetails/_startBtn");
            PlayerStart.RunUntil(() => _root.CurrentSession != null && _root.CurrentSession.GameState != null
                && _root.CurrentSession.GameState.CurrentState == _root.CurrentSession.GameState.MainGame);
            var bar = UnityEngine.Object.FindObjectOfType<ChallengeMainBar>();
            Func<int, bool> coloured = tier =>
            {
                var trophy = Fields.Get<ChallengeTrophyItem>(bar, "_mainBarItemTier" + tier);
                return Fields.Get<UnityEngine.UI.Image>(trophy, "_trophy").sprite == Fields.Get<Sprite>(trophy, "_trophySpriteColored");
            };
            // At its start the balance, 3 000 credits, is below each of its tiers.
            Assert.False(coloured(1));

            // The server's progress: 150 000 credits of the tiers 100 000, 150 000, 250 000.
            _game.World.SetState(World.GlobalObject, StateType.ProgressStateType, Table(b => engineflats.ProgressState.CreateProgressState(b,
                engineflats.ProgressState.CreateTiersVector(b, new[] { 100000f, 150000f, 250000f }), 150000f)));
            _game.World.Publish(World.GlobalObject, StateType.ProgressStateType);
            PlayerStart.RunUntil(() => coloured(2));
            Assert.True(coloured(1));
            Assert.False(coloured(3));
        }
    }
}
