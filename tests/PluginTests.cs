using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The game's tweens run on the engine's frame loop, which is shared state: these tests run one at a time.
    [Collection("Engine")]
    public class PluginTests
    {
        [Fact]
        public void RisingTextRisesFadesAndReportsTheEnd()
        {
            EngineHost.Reset();
            var go = new GameObject("rising text");
            var info = go.AddComponent<RisingTextInfo>();
            EngineHost.FillSerializedFields(go);
            var contents = Fields.Get<GameObject>(info, "_contents");
            contents.AddComponent<RectTransform>();
            contents.AddComponent<TextMeshProUGUI>();
            RisingTextInfo finished = null;
            info.WithText("+100").Finished += i => finished = i;

            info.Rise(40f, 1f);
            EngineHost.RunFrame(0.5f);

            float halfway = contents.GetComponent<RectTransform>().anchoredPosition.y;
            Assert.InRange(halfway, 20f, 39f);
            Assert.Null(finished);

            for (int i = 0; i < 6; i++)
            {
                EngineHost.RunFrame(0.1f);
            }

            Assert.Same(info, finished);
            Assert.Equal(40f, contents.GetComponent<RectTransform>().anchoredPosition.y, 3);
            Assert.Equal(0f, contents.GetComponent<TMP_Text>().alpha, 3);
            EngineHost.Reset();
        }

        [Fact]
        public void MarketBarTakesTheLatestValueWhenSetAgainMidway()
        {
            EngineHost.Reset();
            var go = new GameObject("bar");
            var bar = go.AddComponent<MarketGraphBar>();
            EngineHost.FillSerializedFields(go);
            var shape = Fields.Get<RectTransform>(bar, "_barShape");
            var image = Fields.Get<Image>(bar, "_bar");
            shape.localScale = Vector3.one;

            bar.SetValue(0.2f, "20", Color.red);
            EngineHost.RunFrame(0.2f);
            bar.SetValue(0.8f, "80", Color.green);
            for (int i = 0; i < 8; i++)
            {
                EngineHost.RunFrame(0.1f);
            }

            Assert.Equal(0.8f, shape.localScale.y, 3);
            Assert.Equal(1f, shape.localScale.x, 3);
            Assert.Equal(Color.green.g, image.color.g, 3);
            Assert.Equal(0f, image.color.r, 3);
            EngineHost.Reset();
        }
    }
}
