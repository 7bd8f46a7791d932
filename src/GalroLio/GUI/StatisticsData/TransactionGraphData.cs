using UnityEngine;

namespace GalroLio.GUI.StatisticsData
{
    /// <summary>
    /// Daily money movements of one company; every array lines up with Days, index by index.
    /// </summary>
    public class TransactionGraphData
    {
        public int[] Days;
        public int[] Revenue;
        public int[] Expenses;
        public int[] Wages;
        public int[] Upkeep;
        public int[] FacilityPurchases;
        public int[] MaterialPurchases;
        public int[] ModuleSales;
        public int[] ProductSales;

        public int[] Weeks;
        public int[] RevenueWeekly;
        public int[] ExpensesWeekly;

        /// <summary>
        /// Sums revenue and expenses per week (days 1 to 7 are week 1, day 0 is week 0); partial weeks
        /// at either end get their own element. Days must be in ascending order.
        /// </summary>
        public void CalculateWeeklyData()
        {
            int weekCount = Days.Length == 0 ? 0 : WeekOf(Days[Days.Length - 1]) - WeekOf(Days[0]) + 1;
            Weeks = new int[weekCount];
            RevenueWeekly = new int[weekCount];
            ExpensesWeekly = new int[weekCount];

            for (int i = 0; i < weekCount; i++)
            {
                Weeks[i] = WeekOf(Days[0]) + i;
            }

            for (int i = 0; i < Days.Length; i++)
            {
                int spot = WeekOf(Days[i]) - WeekOf(Days[0]);
                RevenueWeekly[spot] += Revenue[i];
                ExpensesWeekly[spot] += Expenses[i];
            }
        }

        private static int WeekOf(int day)
        {
            return Mathf.CeilToInt(day / 7f);
        }
    }
}
