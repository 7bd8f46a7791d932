namespace GalroLio
{
    /// <summary>
    /// The highscore tables of a level as DLLInterface.UseHighscoreTable selects them by number.
    /// </summary>
    public static class Highscores
    {
        public enum LeaderboardType
        {
            Global = 0,
            Friends = 1,
            /// <summary>
            /// The entries around the player's own rank.
            /// </summary>
            Support_Nearby = 2
        }
    }
}
