/*
 * Market segment type in a byte: Module zero, BasicProduct one.
 */
namespace engineflats
{
  public enum MarketSegmentType : byte
  {
    Module,
    BasicProduct
  }
}
