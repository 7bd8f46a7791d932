/*
 * Holds a net worth split into five int parts. TotalNetWorth adds them up on each read, and growth
 * is kept apart and left out of that sum.
 */
namespace GalroLio.GUI.StatisticsData
{
    public class NetworthMonthData
    {
        public int account;
        public int materials;
        public int products;
        public int machines;
        public int research;

        /// <summary>
        /// Used for player summary only
        /// </summary>
        public int growth;

        public int TotalNetWorth
        {
            get { return account + materials + products + machines + research; }
        }
    }
}
