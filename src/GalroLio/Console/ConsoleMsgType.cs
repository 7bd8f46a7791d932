/*
 * Int-backed kind of console message, numbered 0 through 4.
 */
namespace GalroLio.Console
{
    public enum ConsoleMsgType : int
    {
        Log = 0,
        Warning = 1,
        Error = 2,
        Info = 3,
        Success = 4,
    }
}
