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
        /// Sums revenue and expenses per week (days 1 to 7 are week 1); a partial week gets its own
        /// element.
        /// </summary>
        public void CalculateWeeklyData()
        {
            Weeks = new int[Mathf.CeilToInt(Days.Length / 7f)];
            RevenueWeekly = new int[Weeks.Length];
            ExpensesWeekly = new int[Weeks.Length];

            int lastWeek = int.MinValue;
            int currentWeekSpot = -1;
            for (int i = 0; i < Days.Length; i++)
            {
                int currentWeek = Mathf.CeilToInt(Days[i] / 7f);
                if (lastWeek < currentWeek)
                {
                    currentWeekSpot++;
                    if (currentWeekSpot == Weeks.Length)
                    {
                        // Days that start more weeks than there are slots are dropped.
                        return;
                    }
                    lastWeek = currentWeek;
                    Weeks[currentWeekSpot] = lastWeek;
                }

                RevenueWeekly[currentWeekSpot] += Revenue[i];
                ExpensesWeekly[currentWeekSpot] += Expenses[i];
            }
        }
    }
}
