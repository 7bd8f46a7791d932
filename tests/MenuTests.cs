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
