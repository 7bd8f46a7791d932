/*
 * Logistics rule kinds in a byte: Request zero, Supply one, Storage two.
 */
namespace engineflats
{
  public enum LogisticsRuleType : byte
  {
    Request,
    Supply,
    Storage
  }
}
