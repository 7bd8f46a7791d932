using System;
using FlatBuffers;
using GalroLio;
using GalroLio.GUI.StatisticsData;
using Newtonsoft.Json;
using Xunit;
using static Tests.StatePackets;

namespace Tests
{
    /// <summary>
    /// The logistics drag preview's result and the statistics the market and balance windows read, decoded by the
    /// game's code that reads them.
    /// </summary>
    [Collection("Engine")]
    public class MarketTests
    {
        [Fact]
        public void BatchedResultKeepsItsNewReservationsAsManagedItemTypesAndIsReplacedOnRebuild()
        {
            byte[] withReservations = Table(b =>
            {
                engineflats.BatchedConnectionResults.StartNewReservationsVector(b, 2);
                engineflats.ItemType.CreateItemType(b, engineflats.ItemTypes.BaseMaterial, 12);
                engineflats.ItemType.CreateItemType(b, engineflats.ItemTypes.Product, 70000);
                VectorOffset reservations = b.EndVector();
                return engineflats.BatchedConnectionResults.CreateBatchedConnectionResults(b, engineflats.BatchedConnectionError.None, reservations,
                    engineflats.BatchedConnectionResults.CreateFromSlotsVector(b, new[] { 0, 1 }),
                    engineflats.BatchedConnectionResults.CreateToSlotsVector(b, new[] { -1, -1 }));
            });
            byte[] refused = Table(b => engineflats.BatchedConnectionResults.CreateBatchedConnectionResults(b, engineflats.BatchedConnectionError.MissingInventorySlot));

            var result = new BatchedConnectionResultModel(withReservations, 0);
            var first = result.NewReservations;

            Assert.Equal(new[] { engineflats.ItemTypes.Product, engineflats.ItemTypes.BaseMaterial }, first.ConvertAll(item => item.Type));
            Assert.Equal(new uint[] { 70000, 12 }, first.ConvertAll(item => item.Id));
            Assert.Equal(new[] { 0, 1 }, result.FromSlots);

            // The copies do not depend on the buffer, which the connection reuses.
            Array.Clear(withReservations, 0, withReservations.Length);
            result.Build(refused, 0);

            Assert.Equal(70000u, first[0].Id);
            Assert.Equal(engineflats.BatchedConnectionError.MissingInventorySlot, result.Error);
            Assert.Empty(result.NewReservations);
            Assert.Null(result.FromSlots);
        }

        [Fact]
        public void CashFlowIsSummedPerWeekAndMarketShareAveragedOverTheCurrentMonth()
        {
            // Days 0 and -1 fall in week 0, days 1 to 7 in week 1, day 8 in week 2.
            var graph = JsonConvert.DeserializeObject<TransactionGraphData>(
                "{\"Days\":[-1,0,1,7,8],\"Revenue\":[1,2,3,4,5],\"Expenses\":[-1,-1,-2,-2,-9]}");
            graph.CalculateWeeklyData();

            Assert.Equal(new[] { 0, 1, 2 }, graph.Weeks);
            Assert.Equal(new[] { 3, 7, 5 }, graph.RevenueWeekly);
            Assert.Equal(new[] { -2, -4, -9 }, graph.ExpensesWeekly);

            // A month is 30 days: days 30 and 31 are the current month, day 29 the one before.
            var product = JsonConvert.DeserializeObject<ProductGraphData>(
                "{\"days\":[29,30,31],\"unitssold\":[1,1,1],\"marketshare\":[90,20,25],\"revenue\":[0,0,0],\"supply\":[0,0,0]}");
            product.CalculateWeeklyData();
            Assert.Equal(22.5f, product.CurrentMonthMarketShare);

            // Before the first day, as in a new game: days -30 to -1 are month -1.
            product = JsonConvert.DeserializeObject<ProductGraphData>(
                "{\"days\":[-31,-30,-1],\"unitssold\":[0,0,0],\"marketshare\":[100,10,20],\"revenue\":[0,0,0],\"supply\":[0,0,0]}");
            product.CalculateWeeklyData();
            Assert.Equal(15f, product.CurrentMonthMarketShare);
        }
    }
}
