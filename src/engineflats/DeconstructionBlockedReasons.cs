/*
 * Reasons deconstruction can be blocked, byte values zero to two.
 */
namespace engineflats
{
  public enum DeconstructionBlockedReasons : byte
  {
    Scenario,
    InUse,
    NotEmpty
  }
}
