/*
 * Gender stored in one byte; Male is zero, Female is one.
 */
namespace engineflats
{
  public enum Gender : byte
  {
    Male,
    Female
  }
}
