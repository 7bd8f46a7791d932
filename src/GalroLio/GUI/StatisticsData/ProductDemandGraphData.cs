/*
 * Holds day and demand arrays and averages the first numberOfDays demand entries, rounded to an
 * int.
 */
using UnityEngine;

namespace GalroLio.GUI.StatisticsData
{
    public class ProductDemandGraphData
    {
        public int[] days;

        public int[] demand;

        public int GetAverageDemandDuringTimePeriod(ushort numberOfDays)
        {
            // For example, demand {4, 6, 9} with numberOfDays 2 gives a length of 2, a sum of 10
            // and a result of 5. An empty array, or 0 days, returns 0.
            int length = Mathf.Min(demand.Length, numberOfDays);

            if (length == 0)
                return 0;

            int result = 0;
            for (int i = length - 1; i >= 0; i--)
            {
                result += demand[i];
            }

            return Mathf.RoundToInt((float)result / length);
        }
    }
}
