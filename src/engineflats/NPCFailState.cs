/*
 * NPC failure states in a byte; NoFailure is zero, the default value.
 */
namespace engineflats
{
  public enum NPCFailState : byte
  {
    NoFailure,
    MissingMaterials,
    MissingObject,
    NoPathToTarget,
    NoSpace,
    NoWork,
    NoWorkspace
  }
}
