/*
 * Three production step stages in a byte; GettingInput is zero, the default value.
 */
namespace engineflats
{
  public enum AIProductionStepType : byte
  {
    GettingInput,
    Producing,
    TransportingOutput,
  }
}
