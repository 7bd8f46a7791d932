/*
 * Assembly mode in a byte; a zero-initialised value reads as Idle.
 */
namespace engineflats
{
  public enum AssemblyMode : byte
  {
    Idle,
    Assembling,
    Done
  }
}
