using UnityEngine;

namespace GalroLio.GUI.StatisticsData
{
    /// <summary>
    /// Daily sales of one product; every array lines up with days, index by index. Market share is in
    /// percent.
    /// </summary>
    public class ProductGraphData
    {
        private const int DAYS_PER_MONTH = 30;

        public int[] days;
        public int[] unitssold;
        public int[] marketshare;
        public int[] revenue;
        public int[] supply;

        /// <summary>
        /// Average market share over the days of the month the last day falls in; set by
        /// CalculateWeeklyData.
        /// </summary>
        public float CurrentMonthMarketShare { get; private set; }

        public void CalculateWeeklyData()
        {
            CurrentMonthMarketShare = 0f;
            if (days.Length == 0)
            {
                return;
            }

            int currentMonth = MonthOf(days[days.Length - 1]);
            int sum = 0;
            int count = 0;
            for (int i = days.Length - 1; i >= 0 && MonthOf(days[i]) == currentMonth; i--)
            {
                sum += marketshare[i];
                count++;
            }
            CurrentMonthMarketShare = (float)sum / count;
        }

        /// <summary>
        /// Days 0 to 29 are month 0, as the game time counts months; days before the start count
        /// into negative months.
        /// </summary>
        private static int MonthOf(int day)
        {
            return Mathf.FloorToInt(day / (float)DAYS_PER_MONTH);
        }
    }
}
