using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using FlatBuffers;
using GalroLio;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.GoodCompanion;
using GalroLio.GUI;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;
using Xunit;

namespace Tests
{
    // The core utilities seen through the game code that uses them. The engine's frame loop, the
    // object pool and the localizer are shared state, so these tests run one at a time.
    [Collection("Engine")]
    public class CoreUtilsTests
    {
        private const string Gredit = " <sprite=\"icons_common\" name=\"gredit\" tint>";

        private static TMP_Text NewText()
        {
            return new GameObject("text").AddComponent<TextMeshProUGUI>();
        }

        [Fact]
        public void FinanceReportShowsMoneyGroupedInThousandsWithTheCurrencySign()
        {
            EngineHost.Reset();
            var entry = new FinanceReportGroup.Entry { Text = NewText(), Suffix = string.Empty };
            var expected = new Dictionary<int, string>
            {
                { 0, "0" },
                { 999, "999" },
                { 1000, "1 000" },
                { 1234567, "1 234 567" },
                { -1234, "-1 234" },
                { -999, "-999" },
                { int.MaxValue, "2 147 483 647" },
                { int.MinValue, "-2 147 483 648" },
            };

            foreach (var pair in expected)
            {
                entry.SetValue(pair.Key);
                Assert.Equal(pair.Value + Gredit, entry.Text.text);
            }

            // With a suffix the entry shows the plain number instead.
            entry.Suffix = "%";
            entry.SetValue(-12345);
            Assert.Equal("-12345%", entry.Text.text);
            EngineHost.Reset();
        }

        [Fact]
        public void MaterialTooltipAndShoppingRowFormatPricesOfEveryWidth()
        {
            EngineHost.Reset();
            var material = new CraftingMaterial { Name = "Steel", StackSize = 50, StackBuyPrice = ushort.MaxValue };
            Assert.Contains("\n65 535" + Gredit, AssetUtility.GetMaterialTooltip(material));
            material.StackBuyPrice = 0;
            Assert.Contains("\n0" + Gredit, AssetUtility.GetMaterialTooltip(material));

            var row = new GameObject("row").AddComponent<MarketShoppingRow>();
            EngineHost.FillSerializedFields(row.gameObject);
            var price = Fields.Get<TextMeshProUGUI>(row, "_price");
            var expected = new Dictionary<float, string>
            {
                { 0f, "0" },
                { 12.4f, "12" },
                { 1234.6f, "1 235" },
                { 2500000f, "2 500 000" },
                { -1999.7f, "-2 000" },
            };
            foreach (var pair in expected)
            {
                row.SetPrice(pair.Key);
                Assert.Equal(pair.Value + " <sprite=\"icons_common\" name=\"gredit\" color=#3D3327>", price.text);
            }
            EngineHost.Reset();
        }

        [Fact]
        public void QuantityWidgetReportsOnlyRealChanges()
        {
            EngineHost.Reset();
            // The commerce cart row's amount.
            var widget = Prefabs.Instantiate<QuantityWidget>();
            var field = Fields.Get<TMP_InputField>(widget, "_quantityField");
            var changes = new List<int>();
            widget.ValueChanged += changes.Add;

            widget.Initialize();
            Assert.Equal("0", field.text);

            // The same value again is no change.
            widget.Value = 0;
            Assert.Empty(changes);

            widget.Value = 25000;
            Assert.Equal(new[] { 25000 }, changes);
            Assert.Equal("25000", field.text);

            // Set without callback: value and text change, nothing is reported, and setting that
            // value afterwards is no change either.
            widget.SetQuantityWithoutCallback(-3500);
            Assert.Equal(-3500, widget.Value);
            Assert.Equal("-3500", field.text);
            widget.Value = -3500;
            Assert.Equal(new[] { 25000 }, changes);

            widget.Value = 0;
            Assert.Equal(new[] { 25000, 0 }, changes);
            Assert.Equal("0", field.text);
            EngineHost.Reset();
        }

        [Fact]
        public void TimeDisplayShowsTheDayAndTheWeekday()
        {
            EngineHost.Reset();
            Localizer.Instance.ClearDictionary();
            Localizer.Instance.AddLocalizedStrings("{\"G_Day\":\"Day\",\"G_Monday\":\"Monday\",\"G_Thursday\":\"Thursday\",\"G_Sunday\":\"Sunday\"}");
            try
            {
                var display = new GameObject("time").AddComponent<TimeDisplay>();
                EngineHost.FillSerializedFields(display.gameObject);
                var date = Fields.Get<TextMeshProUGUI>(display, "_textDate");
                var weekday = Fields.Get<TextMeshProUGUI>(display, "_textWeekday");

                var expected = new List<(uint day, string date, string weekday)>
                {
                    (0, "Day 1", "Monday"),
                    (6, "Day 7", "Sunday"),
                    (7, "Day 8", "Monday"),
                    (uint.MaxValue, "Day 4294967296", "Thursday"),
                };
                foreach (var (day, dateText, weekdayText) in expected)
                {
                    display.SetDay(day, true);
                    Assert.Equal(dateText, date.text);
                    Assert.Equal(weekdayText, weekday.text);
                }

                // A weekday with no text loaded shows its key.
                display.SetDay(1, true);
                Assert.Equal("G_Tuesday", weekday.text);
            }
            finally
            {
                Localizer.Instance.ClearDictionary();
                EngineHost.Reset();
            }
        }

        [Fact]
        public void ModuleCategoryTooltipLocalizesAndParsesNameAndDescription()
        {
            Localizer.Instance.ClearDictionary();
            Localizer.Instance.AddLocalizedStrings("{\"cat_power\":\"Power *plants*\",\"cat_power_desc\":\"Makes [t:g_energy] ##fast##\",\"g_energy\":\"energy\"}");
            try
            {
                string tooltip = AssetUtility.GetModuleCategoryTooltip(new ModuleCategory { Name = "cat_power", Description = "cat_power_desc" });
                Assert.Equal("<voffset=1.2em><line-height=130%><size=120%>Power <color=#F2BC00FF>plants</color></size></line-height></voffset>\nMakes energy <b>fast</b>", tooltip);

                // Keys without text, and empty ones, stay as they are.
                tooltip = AssetUtility.GetModuleCategoryTooltip(new ModuleCategory { Name = "cat_unknown", Description = string.Empty });
                Assert.EndsWith("cat_unknown</size></line-height></voffset>\n", tooltip);
            }
            finally
            {
                Localizer.Instance.ClearDictionary();
            }
        }

        private static byte[] HandStatePacket(uint entity, ushort materialID, ushort amount)
        {
            var builder = new FlatBufferBuilder(64);
            var slot = engineflats.InventorySlot.CreateInventorySlot(builder, 3, default(VectorOffset), engineflats.InventorySlotContentType.Material, materialID, amount);
            builder.Finish(engineflats.PlayerHandState.CreatePlayerHandState(builder, slot).Value);
            byte[] state = builder.SizedByteArray();

            var packet = new byte[8 + state.Length];
            BitConverter.GetBytes(entity).CopyTo(packet, 0);
            BitConverter.GetBytes((ushort)StateType.PlayerHandState).CopyTo(packet, 4);
            BitConverter.GetBytes((ushort)state.Length).CopyTo(packet, 6);
            state.CopyTo(packet, 8);
            return packet;
        }

        [Fact]
        public void PlayerHandIsWatchedOnceThePlayerDataFutureIsCompleted()
        {
            var stateSync = new StateSynchronizer();
            var playerData = Future<PlayerData>.Create(out var setter);
            var watcher = new PlayerHandStateWatcher(stateSync, playerData);
            int changes = 0;
            watcher.Hand.OnChange += hand => changes++;

            // The hand state arrives before the player is known: nothing is watched yet.
            stateSync.ReceiveStateSyncPacket(HandStatePacket(5, 3, 7));
            Assert.False(playerData.HasValue);
            Assert.Equal(0, changes);

            // Completing the future installs the watch, which replays the state already there.
            var player = new PlayerData(5, 1, null, 2f);
            setter.Set(player);
            Assert.True(playerData.HasValue);
            Assert.Same(player, playerData.Value);
            Assert.Equal(1, changes);
            Assert.Equal(3, watcher.Hand.Slot.MaterialID);
            Assert.Equal(7, watcher.Hand.Slot.MaterialAmount);

            // Other players' hands are ignored; the local one is followed.
            stateSync.ReceiveStateSyncPacket(HandStatePacket(6, 4, 1));
            stateSync.ReceiveStateSyncPacket(HandStatePacket(5, 3, 9));
            Assert.Equal(2, changes);
            Assert.Equal(9, watcher.Hand.Slot.MaterialAmount);
            Assert.Equal("Slot { CanTake: True, CanPut: True, HasToBeEntity: False, HasToBeMaterial: False, RequiredComponent: 0, RequiredMaterialID: 0, MaxAmount: 0, ObjectID: 0, MaterialID: 3, MaterialAmount: 9 }",
                watcher.Hand.Slot.ToString());

            // A second watcher on the completed future is served at once; the future completes
            // only once.
            var second = new PlayerHandStateWatcher(stateSync, playerData);
            Assert.Equal(9, second.Hand.Slot.MaterialAmount);
            Assert.Throws<InvalidOperationException>(() => setter.Set(new PlayerData(6, 1, null, 2f)));
            Assert.Same(player, playerData.Value);
            stateSync.ReceiveStateSyncPacket(HandStatePacket(5, 3, 10));
            Assert.Equal(3, changes);
        }

        [Fact]
        public void InventorySlotPrintsItsPlaceAndData()
        {
            var slot = new GalroLio.InventorySlot(new Inventory(9), 2);

            Assert.Equal("ItemSlot { InventoryID: 9, SlotIndex: 2, Data: { CanTake: False, CanPut: False, HasToBeEntity: False, HasToBeMaterial: False, RequiredComponent: 0, RequiredMaterialID: 0, MaxAmount: 0, ObjectID: 0, MaterialID: 0, MaterialAmount: 0 } }",
                slot.ToString());
        }

        [Fact]
        public void GridShapeWidgetReusesRecycledSlots()
        {
            EngineHost.Reset();
            var widget = new GameObject("shape").AddComponent<GridShapeWidget>();
            EngineHost.FillSerializedFields(widget.gameObject);
            var theme = Fields.Get<UITheme>(widget, "_theme");
            var slots = Fields.Get<List<Image>>(widget, "_slots");

            // An L in a 2x2 box: three filled slots and one clear.
            widget.SetShape(new[] { new Coordinate2(0, 0), new Coordinate2(1, 0), new Coordinate2(0, 1) });
            var first = slots.ToList();
            Assert.Equal(4, first.Count);
            Assert.Equal(new[] { theme.Dark, theme.Dark, theme.Dark, Color.clear }, first.Select(s => s.color));
            Assert.All(first, s => Assert.Same(widget.transform, s.transform.parent));

            // A smaller shape takes all its slots from the recycled ones; the spare one stays idle
            // outside the widget.
            widget.SetShape(new[] { new Coordinate2(4, 7), new Coordinate2(5, 7), new Coordinate2(6, 7) });
            Assert.Equal(3, slots.Count);
            Assert.All(slots, s => Assert.Contains(s, first));
            Assert.All(slots, s => Assert.True(s.gameObject.activeSelf));
            var idle = first.Single(s => !slots.Contains(s));
            Assert.False(idle.gameObject.activeSelf);
            Assert.NotSame(widget.transform, idle.transform.parent);

            // A larger shape reuses all four and makes only the missing two.
            widget.SetShape(new[] { new Coordinate2(0, 0), new Coordinate2(2, 1) });
            Assert.Equal(6, slots.Count);
            Assert.Equal(4, slots.Count(s => first.Contains(s)));
            Assert.Equal(6, slots.Distinct().Count());
            Assert.Equal(2, slots.Count(s => s.color == theme.Dark));
            EngineHost.Reset();
        }

        [Fact]
        public void GoodCompanionLayoutClearsItsChildrenAtTheEndOfTheFrame()
        {
            EngineHost.Reset();
            var layout = new GameObject("layout", typeof(RectTransform)).AddComponent<GoodCompanionLayout>();
            var children = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                var child = new GameObject("element " + i);
                child.transform.SetParent(layout.transform, false);
                children.Add(child);
            }

            layout.ClearContent();
            EngineHost.RunFrame(0.02f);

            Assert.Equal(0, layout.transform.childCount);
            Assert.All(children, c => Assert.True(c == null));

            // Clearing an empty layout is fine.
            layout.ClearContent();
            EngineHost.RunFrame(0.02f);
            Assert.Equal(0, layout.transform.childCount);
            EngineHost.Reset();
        }
        [Fact]
        public void HttpWorkerErrorIsLoggedOnTheMainThreadInALaterFrame()
        {
            EngineHost.Reset();
            var error = new StringWriter();
            TextWriter console = Console.Error;
            // The delayer is made on the main thread, as the game has it before any request.
            Assert.NotNull(ExecutionDelayer.Instance);
            var manager = new HttpRequestManager(false);
            bool answered = false;
            try
            {
                Console.SetError(error);
                // Nothing listens on loopback port 1, so the worker thread fails the request.
                manager.SendRequest("127.0.0.1:1/none", text => answered = true);
                for (int i = 0; i < 250 && error.ToString().Length == 0; i++)
                {
                    Thread.Sleep(20);
                    // The worker only queues its message; a frame writes it.
                    Assert.Equal(string.Empty, error.ToString());
                    EngineHost.RunFrame(0.02f);
                }

                Assert.Contains("exception while handling an http request", error.ToString());
                manager.DoUpdate();
                Assert.False(answered);
            }
            finally
            {
                Console.SetError(console);
                manager.Shutdown();
                EngineHost.Reset();
            }
        }
    }
}
