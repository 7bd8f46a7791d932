// Stand-in for the game's native backend (DLLInterface): the profile store, kept in profiles.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace BackendStandIn
{
    /// <summary>
    /// Values are read and written on the active profile and stay with its slot while other slots are
    /// activated; SaveActiveProfile writes the active one to the file, and a slot exists once it is saved; from then
    /// on each value set goes into the file too.
    /// </summary>
    public static class Profiles
    {
        static string _file;
        static Dictionary<int, Dictionary<string, string>> _stored;
        static Dictionary<int, Dictionary<string, string>> _profiles;

        public static int Active { get; private set; }

        public static void Load(string file)
        {
            _file = file;
            _stored = new Dictionary<int, Dictionary<string, string>>();
            if (File.Exists(file))
            {
                _stored = JsonSerializer.Deserialize<Dictionary<int, Dictionary<string, string>>>(File.ReadAllText(file));
            }
            _profiles = new Dictionary<int, Dictionary<string, string>>();
            foreach (var profile in _stored)
            {
                _profiles[profile.Key] = new Dictionary<string, string>(profile.Value);
            }
            Activate(0);
        }

        public static void Activate(int index)
        {
            Active = index;
            if (!_profiles.ContainsKey(index))
            {
                _profiles[index] = new Dictionary<string, string>();
            }
        }

        public static void Remove(int index)
        {
            _profiles[index] = new Dictionary<string, string>();
            _stored.Remove(index);
            Write();
        }

        public static void SaveActive()
        {
            _stored[Active] = new Dictionary<string, string>(_profiles[Active]);
            Write();
        }

        public static bool Has(int index)
        {
            return _stored.ContainsKey(index);
        }

        /// <summary>
        /// A value set on a saved profile is kept in the file at once, as the others are.
        /// </summary>
        public static bool SetValue(string key, string value)
        {
            _profiles[Active][key] = value;
            if (_stored.ContainsKey(Active))
            {
                _stored[Active][key] = value;
                Write();
            }
            return true;
        }

        public static string GetValue(string key, string defaultValue)
        {
            string value;
            return _profiles[Active].TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasValue(string key)
        {
            return _profiles[Active].ContainsKey(key);
        }

        static void Write()
        {
            File.WriteAllText(_file, JsonSerializer.Serialize(_stored));
        }
    }
}
