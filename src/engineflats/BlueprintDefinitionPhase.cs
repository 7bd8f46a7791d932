/*
 * Blueprint phases in a byte; DesignPhase is zero, ArchivedPhase is two.
 */
namespace engineflats
{
  public enum BlueprintDefinitionPhase : byte
  {
    DesignPhase,
    ProductionPhase,

    ArchivedPhase
  }
}
