using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    /// <summary>
    /// Simple full highlighter, which enables/disables the highlighter gameobject.
    /// </summary>
    public class HighlightSetActive : MonoBehaviour, IHighlightSwitcher
    {
        /// <summary>
        /// Attach this to the highlight object itself; switching on shows it and switching off
        /// hides it.
        /// </summary>
        public void SwitchOn()
        {
            gameObject.SetActive(true);
        }

        public void SwitchOff()
        {
            gameObject.SetActive(false);
        }
    }
}
