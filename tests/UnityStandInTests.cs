using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The frame logic of the game's own components that no code of the game makes (a prefab or scene carries them),
    /// on the engine's frame loop. The engine's state is static, so every test class touching it is in the "Engine"
    /// collection and the tests do not run at the same time.
    /// </summary>
    [Collection("Engine")]
    public class UnityStandInTests : IDisposable
    {
        public UnityStandInTests()
        {
            EngineHost.Reset();
        }

        public void Dispose()
        {
            EngineHost.Reset();
        }

        private static Sprite Frame()
        {
            return Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
        }

        [Fact]
        public void FrameCyclerStartsOnTheFirstFrameStepsEachFrameTimeAndStopsOnTheLastFrame()
        {
            var go = new GameObject("Cycler");
            Image image = go.AddComponent<Image>();
            var cycler = go.AddComponent<FrameCycler>();
            Sprite[] frames = { Frame(), Frame(), Frame() };
            cycler.FramesList = frames;
            cycler.FrameTime = 0.5f;
            cycler.AutoPlay = true;
            Assert.Null(image.sprite);

            // Start plays the first step of the cycle with the Image that Awake fetched.
            EngineHost.RunFrame(0.1f);
            Assert.Same(frames[1], image.sprite);
            for (int i = 0; i < 3; i++)
            {
                EngineHost.RunFrame(0.1f);
            }
            Assert.Same(frames[1], image.sprite);

            EngineHost.RunFrame(0.2f);
            Assert.Same(frames[2], image.sprite);

            // Without Loop the last frame stays.
            for (int i = 0; i < 4; i++)
            {
                EngineHost.RunFrame(0.5f);
            }
            Assert.Same(frames[2], image.sprite);
        }

        [Fact]
        public void LoopSpawnerCoroutineStartSpawnsAfterItsDelays()
        {
            var prefab = new GameObject("Bubble");
            var spawner = new GameObject("Spawner").AddComponent<LoopSpawner>();
            spawner.SpawnPrefab = prefab;
            spawner.SpawnDelay = 1f;
            spawner.SpawnEverySeconds = 2f;
            Func<int> spawned = () => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "Bubble(Clone)");

            // Start begins waiting at the first frame (0.1 s): the first spawn is due at 1.1 s, the next at 3.1 s.
            EngineHost.RunFrame(0.1f);
            EngineHost.RunFrame(0.5f);
            Assert.Equal(0, spawned());

            EngineHost.RunFrame(0.6f);
            Assert.Equal(1, spawned());

            EngineHost.RunFrame(1f);
            Assert.Equal(1, spawned());

            EngineHost.RunFrame(1.1f);
            Assert.Equal(2, spawned());
        }
    }
}
