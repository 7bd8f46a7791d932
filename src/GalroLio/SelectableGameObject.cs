/*
 * Defines the mouse buttons, a bundle of per-button states and the handler contract for mouse up,
 * mouse down and hover changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace GalroLio
{
    public enum MouseButton
    {
        Left,
        Right,
        Middle,
        /// <summary>
        /// None comes after the three real buttons, so Left, Right and Middle keep the values 0, 1
        /// and 2.
        /// </summary>
        None,
    }

    public struct MouseButtonStates
    {
        public MouseButtonState Left;
        public MouseButtonState Middle;
        public MouseButtonState Right;
    }

    public interface MouseEventHandler
    {
        public void HandleMouseUp(MouseState state);
        
        public void HandleMouseDown(MouseState state);
        
        public void HandleMouseHoverChanged();
    }
}
