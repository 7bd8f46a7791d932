using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BackendStandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's own connection test, over TCP against the backend stand-in's runner.
    /// </summary>
    [Collection("Engine")]
    public class BackendServerTests : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "backend-server-" + Guid.NewGuid().ToString("N"));

        public BackendServerTests()
        {
            Backend.Register(_folder);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void TestConnectionsPlayModeTestPassesAgainstTheRunner()
        {
            Process runner = Runner.Start("", 9090, _folder);
            try
            {
                IEnumerator test = new TestConnection().TestConnectionWithEnumeratorPasses();
                // Each MoveNext runs the coroutine to its next yield. The frame of 0.02 seconds
                // and the 20 ms sleep between steps give the engine and the runner time to
                // progress, so the loop ends only when the coroutine finishes or throws.
                while (test.MoveNext())
                {
                    EngineHost.RunFrame(0.02f);
                    Thread.Sleep(20);
                }
            }
            finally
            {
                // The runner is killed in finally, so no runner process outlives the test, even
                // when the coroutine throws.
                runner.Kill();
                runner.Dispose();
            }
        }
    }
}
