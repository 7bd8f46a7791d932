/*
 * Logistics item type with no None member; Material is zero, the default.
 */
namespace engineflats
{
  public enum LogisticsItemType : byte
  {
    Material,
    Product,

    AnyItem,
    AnyModule,
    AnyProduct,
  }
}
