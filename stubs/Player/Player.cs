// Stand-in for Unity's player: sets the paths, registers the backend stand-in, loads scene 0, runs frames until
// Application.Quit and types the lines of standard input as the keyboard.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PlayerStandIn
{
    public static class Player
    {
        private const float FrameTime = 1f / 60f;

        private static readonly ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();

        public static int Main()
        {
            string root = FindRepositoryRoot();
            if (root == null)
            {
                Console.Error.WriteLine("Player: no folder holding Assembly-CSharp.csproj above " + AppContext.BaseDirectory + " or " + Directory.GetCurrentDirectory());
                return 1;
            }
            EngineHost.DataPath = Path.Combine(root, "game", "Data");
            EngineHost.PersistentDataPath = Path.Combine(root, "game", "UserData");
            BackendStandIn.Backend.Register(Path.Combine(EngineHost.PersistentDataPath, "backend"));
            Scenes.Install();

            Thread keyboard = new Thread(ReadKeyboard);
            keyboard.IsBackground = true;
            keyboard.Start();

            EngineHost.LoadScene(0);
            Stopwatch clock = Stopwatch.StartNew();
            TimeSpan frameLength = TimeSpan.FromSeconds(FrameTime);
            TimeSpan next = TimeSpan.Zero;
            bool typedLastFrame = false;
            while (!EngineHost.QuitRequested && !Scenes.EndRequested)
            {
                // A line every other frame, so that Return goes up between two lines.
                typedLastFrame = !typedLastFrame && TypeLine();
                EngineHost.RunFrame(FrameTime);
                next += frameLength;
                TimeSpan wait = next - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
                else
                {
                    next = clock.Elapsed;
                }
            }
            return 0;
        }

        // The folder holding Assembly-CSharp.csproj, above the executable or else above the current folder.
        private static string FindRepositoryRoot()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo folder = new DirectoryInfo(start); folder != null; folder = folder.Parent)
                {
                    if (File.Exists(Path.Combine(folder.FullName, "Assembly-CSharp.csproj")))
                    {
                        return folder.FullName;
                    }
                }
            }
            return null;
        }

        private static void ReadKeyboard()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                s_Lines.Enqueue(line);
            }
        }

        // The next line goes into the focused input field, if one is, and Return is pressed for one frame.
        private static bool TypeLine()
        {
            string line;
            if (!s_Lines.TryDequeue(out line))
            {
                return false;
            }
            EventSystem eventSystem = EventSystem.current;
            GameObject selected = eventSystem == null ? null : eventSystem.currentSelectedGameObject;
            TMP_InputField field = selected == null ? null : selected.GetComponent<TMP_InputField>();
            if (field != null && field.isFocused)
            {
                field.text = line;
            }
            EngineHost.PressKey(KeyCode.Return);
            return true;
        }
    }
}
