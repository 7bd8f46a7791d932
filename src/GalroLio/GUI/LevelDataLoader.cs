using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public static class LevelDataLoader
    {
        /// <summary>
        /// Relative to Application.dataPath: the mods folder beside the data folder.
        /// </summary>
        public const string MODS_PATH = "../Mods";

        /// <summary>
        /// Every mod folder holding this file is a level.
        /// </summary>
        public const string LEVEL_FILE = "level.json";

        /// <summary>
        /// Reads every level file under the mods folder, keyed by ScriptName: the level's folder
        /// relative to the mods folder, with '/' separators (e.g. "base/freeplay"). Texts in the
        /// files are string ids and come back translated.
        /// </summary>
        public static Dictionary<string, LevelData> LoadAllLevelData()
        {
            var levels = new Dictionary<string, LevelData>();
            string modsPath = Path.GetFullPath(Path.Combine(Application.dataPath, MODS_PATH));

            foreach (string file in Directory.GetFiles(modsPath, LEVEL_FILE, SearchOption.AllDirectories))
            {
                LevelData level = JsonConvert.DeserializeObject<LevelData>(File.ReadAllText(file));
                string folder = Path.GetDirectoryName(file);
                level.ScriptName = Path.GetRelativePath(modsPath, folder).Replace('\\', '/');
                level.ChallengePath = folder;
                Translate(level);
                levels[level.ScriptName] = level;
            }

            return levels;
        }

        private static void Translate(LevelData level)
        {
            level.Title = Localize(level.Title);
            level.Description = Localize(level.Description);
            level.SuccessText = Localize(level.SuccessText);
            level.FailureText = Localize(level.FailureText);
            level.BankruptcyText = Localize(level.BankruptcyText);

            foreach (Goal goal in level.Goals)
            {
                goal.Description = Localize(goal.Description);
                goal.Unit = Localize(goal.Unit);
            }

            if (level.Metrics != null)
            {
                level.Metrics.Description = Localize(level.Metrics.Description);
                level.Metrics.Unit = Localize(level.Metrics.Unit);
            }
        }

        /// <summary>
        /// Texts a level leaves out (a freeplay level has no outcome texts) stay null.
        /// </summary>
        private static string Localize(string id)
        {
            return id == null ? null : Localizer.Instance[id];
        }
    }
}
