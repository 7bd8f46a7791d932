namespace GalroLio.GUI
{
    /// <summary>
    /// A playable level (campaign level, challenge or freeplay) as read by LevelDataLoader.
    /// ScriptName is the level's mod (its folder under Mods), which the backend runs and by which
    /// the level is looked up; ChallengePath is that folder, which also holds the level's media.
    /// </summary>
    [System.Serializable]
    public class LevelData
    {
        public string ScriptName;
        public string ChallengePath;
        /// <summary>
        /// Matches CampaignMap_Level.LevelID on the campaign map.
        /// </summary>
        public int LevelIndex;
        public string Title;
        public string Description;
        /// <summary>
        /// Media file in ChallengePath shown with the level details.
        /// </summary>
        public string Image;
        /// <summary>
        /// Savegame the level is saved to and continued from.
        /// </summary>
        public string Savegame;
        public Goal[] Goals;
        public int PrimaryGoalIndex;
        /// <summary>
        /// Null for levels that are not measured (campaign levels, freeplay).
        /// </summary>
        public LevelMetrics Metrics;
        /// <summary>
        /// Format string; {0} is the reached value.
        /// </summary>
        public string SuccessText;
        public string FailureText;
        public string BankruptcyText;
    }
}
