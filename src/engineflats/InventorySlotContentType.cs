/*
 * Inventory slot content in a byte; Empty is zero, the default value.
 */
namespace engineflats
{
  public enum InventorySlotContentType : byte
  {
    Empty,
    Entity,
    Material
  }
}
