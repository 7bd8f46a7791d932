// Stand-in for the game's native backend (DLLInterface): savegames, the files of the savegames folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BackendStandIn
{
    /// <summary>
    /// A savegame is a file whose first line is "playtimeDays saveTime" (days as a float, save time in unix
    /// seconds UTC, invariant culture); the rest is the game server's. Its name is the file name.
    /// </summary>
    public static class Savegames
    {
        public static string Folder { get; private set; }

        static readonly List<Savegame> _listed = new List<Savegame>();

        public static void Open(string folder)
        {
            Folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Writes a savegame; the game server's save and the tests use it.
        /// </summary>
        public static void Write(string name, float playtimeDays, DateTime saveTime, byte[] content)
        {
            long seconds = new DateTimeOffset(saveTime.ToUniversalTime()).ToUnixTimeSeconds();
            string header = string.Format(CultureInfo.InvariantCulture, "{0} {1}\n", playtimeDays, seconds);
            using (var file = File.Create(Path.Combine(Folder, name)))
            {
                byte[] headerBytes = Encoding.ASCII.GetBytes(header);
                file.Write(headerBytes, 0, headerBytes.Length);
                file.Write(content, 0, content.Length);
            }
        }

        /// <summary>
        /// Lists the folder, sorted by name, until EndEnumeration.
        /// </summary>
        internal static int StartEnumeration()
        {
            _listed.Clear();
            _listed.AddRange(List());
            return _listed.Count;
        }

        /// <summary>
        /// The folder's savegames, sorted by name; the game server's savegame list.
        /// </summary>
        internal static List<Savegame> List()
        {
            var list = new List<Savegame>();
            string[] files = Directory.GetFiles(Folder);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                list.Add(Read(file));
            }
            return list;
        }

        /// <summary>
        /// What Write was given as content: the file after its header line.
        /// </summary>
        public static byte[] ReadContent(string name)
        {
            byte[] file = File.ReadAllBytes(Path.Combine(Folder, name));
            int start = Array.IndexOf(file, (byte)'\n') + 1;
            return new ReadOnlySpan<byte>(file, start, file.Length - start).ToArray();
        }

        internal static Savegame Listed(int index)
        {
            return index >= 0 && index < _listed.Count ? _listed[index] : null;
        }

        internal static void EndEnumeration()
        {
            _listed.Clear();
        }

        internal static bool Delete(string name)
        {
            if (!Exists(name))
            {
                return false;
            }
            File.Delete(Path.Combine(Folder, name));
            return true;
        }

        internal static bool Exists(string name)
        {
            return !string.IsNullOrEmpty(name) && File.Exists(Path.Combine(Folder, name));
        }

        /// <summary>
        /// A file without the header counts as played for 0 days and saved when it was last written.
        /// </summary>
        static Savegame Read(string file)
        {
            var savegame = new Savegame
            {
                Name = Path.GetFileName(file),
                SaveTime = new DateTimeOffset(File.GetLastWriteTimeUtc(file)).ToUnixTimeSeconds()
            };
            string line;
            using (var reader = new StreamReader(file, Encoding.ASCII))
            {
                line = reader.ReadLine();
            }
            string[] parts = line == null ? new string[0] : line.Split(' ');
            float playtimeDays;
            long saveTime;
            if (parts.Length == 2
                && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out playtimeDays)
                && long.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out saveTime))
            {
                savegame.PlaytimeDays = playtimeDays;
                savegame.SaveTime = saveTime;
            }
            return savegame;
        }

        internal class Savegame
        {
            public string Name;
            public float PlaytimeDays;
            public long SaveTime;
        }
    }
}
