using UnityEngine;
namespace GalroLio
{
    /// <summary>
    /// None stands for no button; a new button must go before it to keep the existing order.
    /// </summary>
    public enum MouseButton
    {
        Left,
        Right,
        Middle,
        None,
    }

    /// <summary>
    /// Immutable snapshot of one button's state for a single frame.
    /// </summary>
    public struct MouseButtonState
    {
        public readonly MouseButtonDownState DownState; // The combined state of the mouse button
        public readonly Vector2 Delta; // The movement of the mouse since the last frame
        public readonly float LastDownTime; // The last time the mouse button was down
        public readonly float LastUpTime; // The last time the mouse button was up
        /// <summary>
        /// How long the button has been held; see LastDownTime and LastUpTime for the edge times.
        /// </summary>
        public readonly float DownDuration; // The duration the mouse button has been down

        public MouseButtonState(
            MouseButtonDownState downState, Vector2 delta, float lastDownTime, float lastUpTime, float downDuration)
        {
            DownState = downState;
            Delta = delta;
            LastDownTime = lastDownTime;
            LastUpTime = lastUpTime;
            DownDuration = downDuration;
        }
    }

    /// <summary>
    /// Per-button states, one field for each real button; None has no entry.
    /// </summary>
    public struct MouseButtonStates
    {
        public MouseButtonState Left;
        public MouseButtonState Middle;
        public MouseButtonState Right;
    }

    /// <summary>
    /// Receives mouse button releases and presses, and hover changes.
    /// </summary>
    public interface MouseEventHandler
    {
        public void HandleMouseUp(MouseState state);
        
        public void HandleMouseDown(MouseState state);
        
        public void HandleMouseHoverChanged();
    }
}
