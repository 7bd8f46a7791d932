/*
 * Research station mode in a byte; Idle is zero, Researching is one.
 */
namespace engineflats
{
  public enum ResearchStationMode : byte
  {
    Idle,
    Researching
  }
}
