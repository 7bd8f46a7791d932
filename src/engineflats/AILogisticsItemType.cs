/*
 * Item kind for AI logistics in one byte; None is zero, then Material, Product.
 */
namespace engineflats
{
  public enum AILogisticsItemType : byte
  {
    None,
    Material,
    Product
  }
}
