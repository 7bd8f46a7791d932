using GalroLio.Backend;

namespace GalroLio
{
    /// <summary>
    /// The two animation states of the character.
    /// </summary>
    internal enum NoddyState { idling, talking }
}
