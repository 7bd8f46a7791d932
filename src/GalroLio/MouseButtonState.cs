using System;
using UnityEngine;

namespace GalroLio
{
    /** MouseButtonState stores information about the state of a certain
	  * mouse button including the @ref Hover object on the moment it was
	  * pressed down (useful to know where it was pressed on. That way,
	  * @ref Click information can be differentiated by whether it also
	  * refers to being over a game object (UI or game object). */
    public struct MouseButtonState
    {
        /** State stores how this button was pressed in the last update tick.
		   * For more convenient access there are properties like
		   * @ref IsDown that reflect the true-ness of certain common cases. */
        public MouseButtonDownState State;

        /** The amount of how often the mouse button was clicked. Possibly
		   * zero when @state == MouseButtonDownState.Down, but should be above
		   * one when @JustUp is true. */
        public int ClickCount;

        /** The time at which the state changed. */
        public float ChangeTime;

        /** The object the mouse hovered over when the button was
		   * last clicked down. */
        public MouseHover HoverOnDown;

        /** The position of the mouse on button down. */
        public MousePosition PositionOnDown;

        /** Is the button pressed ? This may include the current game tick,
		   * since both, pushing the button or just holding it in for a while is
		   * considered to be a "Down".
		   * To check checvk whether the button was pressed/released explicitly
		   * use @ref JustUp or @ref JustDown, which include a check for
		   * the last and current tick. */
        public bool IsDown
        {
            // JustDown counts as down, so IsDown is already true on the tick the button is
            // pressed.
            get { return State == MouseButtonDownState.JustDown || State == MouseButtonDownState.Down; }
        }

        /** Is the button up ?
		   * See @ref IsDown for an explanation of what "up" and "down" means. */
        public bool IsUp
        {
            get { return !IsDown; }
        }

        /** Returns true if the button was just released between the last and
		   * the current game tick. */
        public bool JustUp
        {
            get { return State == MouseButtonDownState.JustUp; }
        }

        /** Returns true if the button was just pressed between the last and
		   * the current game tick. */
        public bool JustDown
        {
            get { return State == MouseButtonDownState.JustDown; }
        }

        public bool Click
        {
            // A release only counts as a click when a click count was recorded; a release with
            // zero count is just a release.
            get { return JustUp && ClickCount > 0; }
        }

        /** Returns true when a click happened and the mouse had been hovering over an object
		   * when pressed down. An *object* could be anything, a game object or a UI object. */
        public bool ClickOnObject
        {
            get { return Click && HoverOnDown.Object != null; }
        }

        public bool ClickOnVoid
        {
            // Uses the hover from button down, so a press on an object that is released over empty
            // space is still a click on an object.
            get { return Click && HoverOnDown.Object == null; }
        }
    }
}
