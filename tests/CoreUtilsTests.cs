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
using UnityEngine;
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

        [Fact]
        public void MoneyIsGroupedInThousandsWithTheCurrencySign()
        {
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
                Assert.Equal(pair.Value + Gredit, pair.Key.ToMonetaryString());
            }
        }

        [Fact]
        public void MaterialTooltipFormatsPricesOfEveryWidth()
        {
            var material = new CraftingMaterial { Name = "Steel", StackSize = 50, StackBuyPrice = ushort.MaxValue };
            Assert.Contains("\n65 535" + Gredit, AssetUtility.GetMaterialTooltip(material));
            material.StackBuyPrice = 0;
            Assert.Contains("\n0" + Gredit, AssetUtility.GetMaterialTooltip(material));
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
