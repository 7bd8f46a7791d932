/*
 * Immutable pair of the previous and next sell day numbers.
 */
namespace GalroLio.GUI
{
    public class SellTimeModel
    {
        public readonly uint PreviousSellDay;
        public readonly uint NextSellDay;

        public SellTimeModel(uint previousSellDay, uint nextSellDay)
        {
            this.PreviousSellDay = previousSellDay;
            this.NextSellDay = nextSellDay;
        }
    }
}
