/*
 * AI production task kind in a byte; None is zero, then Crafting, Assembly.
 */
namespace engineflats
{
  public enum AIProductionTaskType : byte
  {
    None,
    Crafting,
    Assembly
  }
}
