/*
 * Order type in a byte: BuyOrder is zero, SellOrder is one.
 */
namespace engineflats
{
  public enum OrderType : byte
  {
    BuyOrder,
    SellOrder
  }
}
