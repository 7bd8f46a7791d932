/*
 * AI interrupt module kinds in one byte; None, zero, is the default value.
 */
namespace engineflats
{
  public enum AIInterruptModuleType : byte
  {
    None,
		FollowSupervisor
	}
}
