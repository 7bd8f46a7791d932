using GalroLio.GoodCompanion;
namespace GalroLio.GUI
{
    /// <summary>
    /// Reverse means lower values count as better.
    /// </summary>
    public enum MetricDirection
    {
        Normal = 0,
        Reverse = 1,
    }
}
