/*
 * Callback delegates: one takes no argument, the other passes a reference-type value.
 */
namespace GalroLio.Utilities
{
    public delegate void UpdateCallback();

    public delegate void UpdateCallback<T>(T value) where T : class;
}
