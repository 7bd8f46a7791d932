/*
 * Generic selection contract whose click event passes the clicked object, typed as Self.
 */
using GalroLio.Assets;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public interface IGUISelectable<Self>
    {
        public event System.Action<Self> OnPointerClick;

        public void OnSelect();

        public void OnDeselect();
    }
}
