/*
 * AI behaviour module kinds in one byte; None is zero, the default value.
 */
namespace engineflats
{
  public enum AIBehaviourModuleType : byte
  {
    None,
    Idle,
    Production,
    Logistics,
    Purchase,
    Research,
    TransportAll
  }
}
