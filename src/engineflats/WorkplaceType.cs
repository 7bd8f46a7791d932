/*
 * Workplace kind in a byte; CraftingWorkplace is zero, the default value.
 */
namespace engineflats
{
  public enum WorkplaceType : byte
  {
    CraftingWorkplace,
    LogisticsWorkplace,
    ManagementWorkplace,
    ResearchWorkplace
  }
}
