/*
 * Four phases of a button: just pressed, held, just released and up.
 */
namespace GalroLio
{
    public enum MouseButtonDownState
    {
        JustDown = 0,
        Down = 1,
        JustUp = 2,
        Up = 3,
    }
}
