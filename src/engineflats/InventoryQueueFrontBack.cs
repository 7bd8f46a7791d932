/*
 * Inventory queue end in a byte: None is zero, then Front, Back.
 */
namespace engineflats
{
  public enum InventoryQueueFrontBack : byte
  {
    None,
    Front,
    Back
  }
}
