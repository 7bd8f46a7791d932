using UnityEngine;

namespace GalroLio.GUI.StatisticsData
{
    public class NetworthGraphData
    {
        public int[] days;
        public CompanyNetworthData[] companies;

        public int[] Weeks;
        public int[] PlayerNetworthWeekly;

        /// <summary>
        /// Sums the daily values per week. networth must line up with days, index by index, and be
        /// at least as long.
        /// </summary>
        public void CalculateWeeklyData(int[] networth)
        {
            //partial week will be added to last element
            Weeks = new int[Mathf.CeilToInt(days.Length / 7f)];
            PlayerNetworthWeekly = new int[Weeks.Length];

            int lastWeek = int.MinValue;
            int currentWeekSpot = -1;
            //cnt days of week to see if we need a new element
            int daysOfWeek = 1;
            for (int i = 0; i < days.Length; i++)
            {
                // Week number from the day number: days 1 to 7 are week 1 and day 8 is week 2,
                // while day 0 is week 0.
                int currentWeek = Mathf.CeilToInt(days[i] / 7f);
                if (lastWeek < currentWeek)
                {
                    currentWeekSpot++;
                    if (currentWeekSpot == Weeks.Length)
                    {
                        // Gaps between day numbers can produce more distinct weeks than slots;
                        // days after the last slot are added to the last element.
                        currentWeekSpot--;
                    }
                    else
                    {
                        lastWeek = currentWeek;
                        Weeks[currentWeekSpot] = lastWeek;
                        daysOfWeek = 1;
                    }
                }

                PlayerNetworthWeekly[currentWeekSpot] += networth[i];
                daysOfWeek++;
            }
        }
    }

    public class CompanyNetworthData
    {
        public uint companyID;
        public int[] networths;

        /// <summary>
        /// Percent change across the last 30 entries (or all of them if fewer); for example, 200
        /// growing to 250 gives 25.
        /// </summary>
        public int Growth
        {
            get
            {
                if (networths.Length < 2)
                    return 0;

                int arrayStart = networths[Mathf.Clamp(networths.Length - 30, 0, networths.Length)];
                int networthNow = networths[networths.Length - 1];

                // A starting value of zero reports 0 growth.
                if (arrayStart == 0) //avoid undefined division
                    return 0;

                return Mathf.RoundToInt(((networthNow - arrayStart) * 100f) / arrayStart);
            }
        }
    }
}
