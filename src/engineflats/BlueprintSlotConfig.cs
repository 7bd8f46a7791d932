/*
 * Blueprint slot configuration in a byte; Optional is zero, the default.
 */
namespace engineflats
{
  public enum BlueprintSlotConfig : byte
  {
    Optional,
    Installed,
    NotInstalled
  }
}
