/*
 * Storage type in a byte: None is zero, then Inventory and Hand.
 */
namespace engineflats
{
  public enum StorageType : byte
  {
    None,
    Inventory,
    Hand
  }
}
