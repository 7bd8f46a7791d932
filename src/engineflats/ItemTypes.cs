/*
 * Item kinds in a byte; the three Any members take values 4 to 6.
 */
namespace engineflats
{
  public enum ItemTypes : byte
  {
    None,
    BaseMaterial,
    Module,
    Product,

    AnyItem,
    AnyModule,
    AnyProduct,
  }
}
