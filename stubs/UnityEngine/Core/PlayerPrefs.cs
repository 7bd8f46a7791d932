// Stand-in for Unity's PlayerPrefs: kept in memory, written to a file under EngineHost.PersistentDataPath
// by Save and when the application quits.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> s_Ints;

        private static string FilePath
        {
            get { return Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.txt"); }
        }

        // Lines of "key=value"; the key is the part before the last '='.
        private static Dictionary<string, int> Ints
        {
            get
            {
                if (s_Ints == null)
                {
                    s_Ints = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int split = line.LastIndexOf('=');
                            int value;
                            if (split > 0 && int.TryParse(line.Substring(split + 1), out value))
                            {
                                s_Ints[line.Substring(0, split)] = value;
                            }
                        }
                    }
                }
                return s_Ints;
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Ints.ContainsKey(key);
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in Ints)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllLines(FilePath, lines);
        }

        internal static void SaveIfLoaded()
        {
            if (s_Ints != null)
            {
                Save();
            }
        }

        // Forgets what is in memory (not the file), so the next read loads the file again.
        internal static void Reset()
        {
            s_Ints = null;
        }
    }
}
