namespace GalroLio.GUI
{
    /// <summary>
    /// The measured value of a challenge and its three trophy tiers, best tier first.
    /// </summary>
    [System.Serializable]
    public class LevelMetrics
    {
        public string Description;
        /// <summary>
        /// 0: a higher value is better; 1: a lower value is better.
        /// </summary>
        public int Direction;
        public float[] Tiers;
        public string Unit;
    }
}
