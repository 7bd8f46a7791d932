namespace GalroLio.GUI.StatisticsData
{
    /// <summary>
    /// Money moved by one company in one month. Revenue and Expenses are the sums of their parts; the
    /// cost parts are negative amounts, so profit is Revenue + Expenses.
    /// </summary>
    public class TransactionMonthData
    {
        public int Revenue => ModuleSales + ProductSales;
        public int Expenses => Wages + Upkeep + FacilityPurchases + MaterialPurchases;
        public int Wages;
        public int Upkeep;
        public int FacilityPurchases;
        public int MaterialPurchases;
        public int ModuleSales;
        public int ProductSales;
    }
}
