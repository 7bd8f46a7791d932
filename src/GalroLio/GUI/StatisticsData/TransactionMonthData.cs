namespace GalroLio.GUI.StatisticsData
{
    /// <summary>
    /// Money moved by one company in one month. Expenses and the cost parts are negative amounts, so
    /// profit is Revenue + Expenses.
    /// </summary>
    public class TransactionMonthData
    {
        public int Revenue;
        public int Expenses;
        public int Wages;
        public int Upkeep;
        public int FacilityPurchases;
        public int MaterialPurchases;
        public int ModuleSales;
        public int ProductSales;
    }
}
