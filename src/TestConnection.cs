using System.Collections;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

public class TestConnection
{
    [UnityTest]
    public IEnumerator TestConnectionWithEnumeratorPasses()
    {
        // Test a successful connection

        RemoteConnection connection = new RemoteConnection();

        // Flags are set from the connection's events so the asserts can check both the state query
        // and the event path.
        bool connectedEventFired = false;
        connection.OnConnectionEstablished += () =>
        {
            connectedEventFired = true;
        };
        bool disconnectedEventFired = false;
        connection.OnDisconnected += reason =>
        {
            disconnectedEventFired = true;
        };

        // Try to connect

        connection.RemoteConnect("player one", "127.0.0.1", 9090);

        // Idle Loop to wait for connection to be established

        float waitingTime = 0.0f;
        // Polls once per frame for up to five seconds of game time instead of blocking, so the
        // test fails rather than hangs.
        while (waitingTime < 5.0f && !connection.Connected())
        {
            yield return null;
            waitingTime += Time.deltaTime;
        }
        // One more frame so an event raised after Connected() turns true has a chance to run
        // before the asserts.
        yield return null;

        Assert.IsTrue(connection.Connected(), "Connection attempt failed! (was the go server started before the test?)");
        Assert.IsTrue(connectedEventFired, "The OnConnectionEstablished event hasn't been invoked!");
        Assert.IsFalse(disconnectedEventFired, "The OnDisconnected event shouldn't have been invoked, yet!");

        // Re-Connect loop
        // simulates the situation where the user has lost connection to the server
        // and the game tries to re-connect

        connection.Disconnect();

        // give some time for sockets to close
        waitingTime = 0.0f;
        while (waitingTime < 5.0f && connection.Connected())
        {
            yield return null;
            waitingTime += Time.deltaTime;
        }

        // Extra frames let the disconnect event be delivered after the socket reports closed.
        yield return null;
        yield return null;
        yield return null;

        Assert.IsFalse(connection.Connected(), "The connection still seems to be connected, even though we called the Disconnect() function.");
        Assert.IsTrue(disconnectedEventFired, "The OnDisconnected hasn't been invoked!");
    }
}
