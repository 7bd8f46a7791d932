namespace GalroLio.GUI.StatisticsData
{
    /// <summary>
    /// Sales of one product per week: the week numbers in months, with units sold and market share
    /// (percent) for each.
    /// </summary>
    public class ProductWeekGraphData
    {
        public int[] months;
        public float[] unitssold;
        public float[] marketshare;
    }
}
