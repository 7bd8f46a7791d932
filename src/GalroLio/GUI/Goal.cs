namespace GalroLio.GUI
{
    /// <summary>
    /// One goal of a level or milestone, as read from its data file.
    /// </summary>
    [System.Serializable]
    public class Goal
    {
        /// <summary>
        /// A ChallengeGoalItem.Mode value: 0 to do, 1 progress, 2 trophy.
        /// </summary>
        public int Type;
        public string Description;
        public float Target;
        public string Unit;
    }
}
