/*
 * Contract for objects whose highlight can be switched on and off.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public interface IHighlightSwitcher
    {
        public void SwitchOn();

        public void SwitchOff();
    }
}
