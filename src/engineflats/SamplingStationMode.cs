/*
 * Sampling station mode in a byte; Idle is zero, Sampling is one.
 */
namespace engineflats
{
  public enum SamplingStationMode : byte
  {
    Idle,
    Sampling
  }
}
