using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    /// <summary>
    /// Makes its object a member of a window group: pressing the pointer on it focuses it there.
    /// </summary>
    public class WindowGroupChild : MonoBehaviour, IPointerDownHandler
    {
        private WindowGroup _group;
        private Action<bool> _focusChanged;

        /// <summary>
        /// focusChanged is told true when the child gains focus and false when it loses it; it may
        /// be null.
        /// </summary>
        public void Initialize(WindowGroup group, Action<bool> focusChanged)
        {
            _group = group;
            _focusChanged = focusChanged;
        }

        internal void SetFocused(bool focused)
        {
            if (_focusChanged != null)
                _focusChanged(focused);
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (_group != null)
                _group.FocusOnChild(this);
        }
    }
}
