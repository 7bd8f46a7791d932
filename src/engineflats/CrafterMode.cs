/*
 * Crafter mode in a byte; Idle is zero, Crafting is one.
 */
namespace engineflats
{
  public enum CrafterMode : byte
  {
    Idle,
    Crafting
  }
}
