using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Keeps at most one of its toggles on: a toggle switching on switches the others off, and
    /// the toggle that is on cannot be switched off by a click.
    /// </summary>
    public class GUIToggleGroup : MonoBehaviour
    {
        private readonly List<GUIToggle> _toggles = new List<GUIToggle>();

        internal void RegisterToggle(GUIToggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(GUIToggle toggle)
        {
            _toggles.Remove(toggle);
        }

        internal bool AnyTogglesOn()
        {
            for (int i = 0; i < _toggles.Count; i++)
            {
                if (_toggles[i].isOn)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The others are switched off with ToggleReason.Other.
        /// </summary>
        internal void NotifyToggleOn(GUIToggle toggle)
        {
            // A copy, since listeners of the toggles switched off may change the group.
            GUIToggle[] toggles = _toggles.ToArray();
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i] != toggle && toggles[i].isOn)
                {
                    toggles[i].isOn = false;
                }
            }
        }
    }
}
