/*
 * Client kind stored as an sbyte; Unity is the only member, value zero.
 */
namespace communicationflats
{
  public enum ClientType : sbyte
  {
    Unity,
  }
}
