using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using GalroLio;
using GalroLio.Assets;
using GalroLio.Backend;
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
                Assert.True(answered);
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
