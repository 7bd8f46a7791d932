/*
 * Turns per-frame Unity mouse input into MouseHoverChanged, MouseDown, MouseUp and MouseScroll
 * events. DoUpdate handles hover first, then the left, right and middle buttons, then the wheel.
 * It reads the hover and position trackers, so those must already be updated for the frame. Every
 * event receives the same MouseState instance, refilled just before each raise, so a handler's
 * reference is overwritten by the next event. Button states and ObjectClickTracker together
 * produce multi-click counts, which drop to zero whenever the hovered object changes.
 */
namespace GalroLio
{
	using UnityEngine;

	public class MouseEvents
	{
		public delegate void MouseEvent(MouseState state);

		public delegate void MouseHoverEvent(MouseState state, GameObject oldHover, GameObject newHover);

		// -- Events

		public event MouseEvent MouseUp;
		public event MouseEvent MouseDown;
		public event MouseEvent MouseScroll;
		public event MouseHoverEvent MouseHoverChanged;

		private readonly MouseHoverTracker _hover;
		private readonly MousePositionTracker _position;
		private MouseButtonStates _buttonStates;
		private MouseWheelState _wheelState;

		private readonly MouseState _exposedState;

		private readonly ObjectClickTracker _clickTracker;

		private GameObject _currentlyHoveredObject;

		public MouseEvents(MouseHoverTracker hover, MousePositionTracker position, float clickDelta, float interClickDelta)
		{
			_hover = hover;
			_position = position;
			_clickTracker = new ObjectClickTracker(NumButtons, clickDelta, interClickDelta);
			_buttonStates = new MouseButtonStates();
			_exposedState = new MouseState();
		}

		private void UpdateExposedState(MouseButton clickButton)
		{
			_exposedState.CopyFrom(ref _buttonStates, ref _hover.Current, ref _position.Current, clickButton, ref _wheelState);
		}

		private void ClearClicks()
		{
			_buttonStates.Left.ClickCount = 0;
			_buttonStates.Middle.ClickCount = 0;
			_buttonStates.Right.ClickCount = 0;
			_clickTracker.AbortAll();
		}

		private const int NumButtons = 3;
		/// <summary>
		/// Static and shared by all instances; it is cleared only by an update whose hovered object
		/// is unchanged.
		/// </summary>
		private static bool _forceNextHoverUpdateFlag;

		public static void ForceNextHoverUpdate()
		{
			_forceNextHoverUpdateFlag = true;
		}

		private void UpdateHover()
		{
			if (_currentlyHoveredObject == _hover.Current.Object)
			{
				if (_forceNextHoverUpdateFlag)
				{
					_forceNextHoverUpdateFlag = false;
				}
				else
				{
					return;
				}
			}

			// A new hover target breaks any click sequence, so counts drop to zero before handlers
			// see the state.
			ClearClicks();

			if (MouseHoverChanged != null)
			{
				UpdateExposedState(MouseButton.None);

				MouseHoverChanged(_exposedState, _currentlyHoveredObject, _hover.Current.Object);
			}

			// Assigned after the event so handlers receive the previous object as oldHover.
			_currentlyHoveredObject = _hover.Current.Object;
		}
		private void UpdateButtonState(int index, ref MouseButtonState button)
		{
			if (Input.GetMouseButtonDown(index))
			{
				button.State = MouseButtonDownState.JustDown;
			}
			else if (Input.GetMouseButtonUp(index))
			{
				button.State = MouseButtonDownState.JustUp;
			}
			else if (Input.GetMouseButton(index))
			{
				button.State = MouseButtonDownState.Down;
			}
			else
			{
				button.State = MouseButtonDownState.Up;
			}
		}

		private void UpdateButton(int index, MouseButton buttonID, ref MouseButtonState buttonState)
		{
			UpdateButtonState(index, ref buttonState);

			switch (buttonState.State)
			{
				case MouseButtonDownState.Down:
				case MouseButtonDownState.Up:
					return;
				case MouseButtonDownState.JustDown:
					buttonState.PositionOnDown = _position.Current;
					buttonState.HoverOnDown = _hover.Current;
					// Uses the object stored by UpdateHover this frame, which matches
					// _hover.Current.Object.
					_clickTracker.OnMouseDown(index, _currentlyHoveredObject);

					if (MouseDown != null)
					{
						UpdateExposedState(buttonID);
						MouseDown(_exposedState);
					}

					// Handlers saw JustDown; later events this frame snapshot it as Down, and the
					// next frame rereads Input anyway.
					buttonState.State = MouseButtonDownState.Down;
					break;
				case MouseButtonDownState.JustUp:
					buttonState.ClickCount = _clickTracker.OnMouseUp(index, _currentlyHoveredObject);

					if (MouseUp != null)
					{
						UpdateExposedState(buttonID);
						MouseUp(_exposedState);
					}

					buttonState.State = MouseButtonDownState.Up;
					break;
			}

			// Reached only on a press or release, so ChangeTime records the last transition.
			buttonState.ChangeTime = Time.unscaledTime;
		}

		private void UpdateWheel()
		{
			_wheelState.WheelDelta = Input.mouseScrollDelta.y;

			if (_wheelState.ScrolledUp || _wheelState.ScrolledDown)
			{
				// Only refreshed on a nonzero scroll, so it keeps the hover of the last actual
				// scroll.
				_wheelState.HoverOnScroll = _hover.Current;

				if (MouseScroll != null)
				{
					UpdateExposedState(MouseButton.None);
					MouseScroll(_exposedState);
				}
			}
		}

		public void DoUpdate()
		{
			UpdateHover();
			UpdateButton(0, MouseButton.Left, ref _buttonStates.Left);
			UpdateButton(1, MouseButton.Right, ref _buttonStates.Right);
			UpdateButton(2, MouseButton.Middle, ref _buttonStates.Middle);
			UpdateWheel();
		}
	}
}
