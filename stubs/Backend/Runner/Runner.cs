// Stand-in for the game's backend/runner.exe: serves the game server's world to clients over TCP.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace BackendStandIn
{
    /// <summary>
    /// runner.exe [port=9090] [mod=base/freeplay] [savegame=NAME] [load] [singlesave] [folder=.] [-logfile=FILE]
    /// Makes the world as StartBackend does (savegames in folder/savegames), then serves it on the port: each
    /// connection is a client session, its frames in and out as on the local connection, and a ping
    /// ([0][0 0 0 0]) when it has had nothing for a second, which the client answers with the same.
    /// </summary>
    static class Runner
    {
        const int DefaultPort = 9090;
        const int PingInterval = 1000;
        static readonly byte[] Ping = new byte[5];

        static TextWriter _log = Console.Out;

        static void Main(string[] args)
        {
            int port = DefaultPort;
            string mod = null;
            string savegame = null;
            bool load = false;
            bool singleSave = false;
            string folder = ".";
            foreach (string arg in args)
            {
                if (arg.StartsWith("port="))
                {
                    port = int.Parse(arg.Substring(5));
                }
                else if (arg.StartsWith("mod="))
                {
                    mod = arg.Substring(4);
                }
                else if (arg.StartsWith("savegame="))
                {
                    savegame = arg.Substring(9);
                }
                else if (arg == "load")
                {
                    load = true;
                }
                else if (arg == "singlesave")
                {
                    singleSave = true;
                }
                else if (arg.StartsWith("folder="))
                {
                    folder = arg.Substring(7);
                }
                else if (arg.StartsWith("-logfile="))
                {
                    _log = TextWriter.Synchronized(new StreamWriter(arg.Substring(9).Trim('"'), true) { AutoFlush = true });
                }
                else
                {
                    _log.WriteLine("Unknown argument: " + arg);
                }
            }

            Savegames.Open(Path.Combine(Path.GetFullPath(folder), "savegames"));
            Profiles.Load(Path.Combine(Path.GetFullPath(folder), "profiles.json"));
            Highscores.Open(Path.Combine(Path.GetFullPath(folder), "highscores.txt"));
            var server = new GameServer();
            server.StartBackend(savegame, singleSave, mod, false, load);
            World world = server.World;

            var listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            _log.WriteLine("Serving " + world.Mod + " on port " + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client, world)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// Reads the client's bytes into its session until the client closes; a second thread writes what the
        /// session queues.
        /// </summary>
        static void Serve(TcpClient client, World world)
        {
            EndPoint remote = client.Client.RemoteEndPoint;
            _log.WriteLine("Client connected: " + remote);
            client.NoDelay = true;
            NetworkStream stream = client.GetStream();
            var session = new ClientSession(world);
            world.Attach(session);
            var writer = new Thread(() => Send(stream, session)) { IsBackground = true };
            writer.Start();
            byte[] buffer = new byte[8192];
            try
            {
                int read;
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    session.Receive(new ReadOnlySpan<byte>(buffer, 0, read).ToArray());
                }
            }
            catch (IOException)
            {
            }
            world.Detach(session);
            client.Close();
            _log.WriteLine("Client disconnected: " + remote);
        }

        static void Send(NetworkStream stream, ClientSession session)
        {
            try
            {
                while (true)
                {
                    byte[] frames = session.WaitOutgoing(PingInterval) ?? Ping;
                    stream.Write(frames, 0, frames.Length);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
        }
    }
}
