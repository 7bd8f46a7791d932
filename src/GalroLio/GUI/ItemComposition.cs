using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Base of list items that are put together from item components (text, image, data, button,
    /// ...) and driven through With* delegates.
    /// </summary>
    public abstract class ItemComposition : MonoBehaviour
    {
        /// <summary>
        /// Connects the item's delegates to its components. Lists run it once for every new
        /// instance, before any of the delegates is called.
        /// </summary>
        public abstract void Initialize();
    }
}
