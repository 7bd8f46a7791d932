/*
 * Activity categories in a byte; a zero-initialised value reads as Idle.
 */
namespace engineflats
{
  public enum ActivityCategory : byte
  {
    Idle,
    Crafting,
    Building,
    SwitchingRecipe,
    Assembling
  }
}
