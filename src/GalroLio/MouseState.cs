/*
 * Snapshot handed to mouse event handlers and filled by CopyFrom. ClickButton picks which button's
 * hover at press time answers ClickObject, DownOnUI and ClickCount; with None or an unlisted value
 * these give null, false and 0. Click is set for both press and release events, so handlers tell
 * them apart by which event they received.
 */
namespace GalroLio
{
	using UnityEngine;

	public class MouseState
	{
		public MouseButtonStates Buttons;
		public MouseHover Hover;
		public MousePosition Position;
		public MouseWheelState Wheel;

		public MouseButton ClickButton { get; private set; }

		public bool Click => (ClickButton != MouseButton.None);
		
		/// <summary>
		/// Uses where the press landed, not the current hover, so a release over the world after
		/// pressing on UI still counts as UI.
		/// </summary>
		public bool ClickOnUI => Click && DownOnUI;

		public bool ClickOnWorld => Click && !DownOnUI;

		public bool ClickOnWorldObject => ClickOnWorld && (ClickObject != null);

		public bool ClickOnVoid => Click && (ClickObject == null);

		public GameObject ClickObject
		{
			get
			{
				switch (ClickButton)
				{
					case MouseButton.None:
						return null;
					case MouseButton.Left:
						return Buttons.Left.HoverOnDown.Object;
					case MouseButton.Middle:
						return Buttons.Middle.HoverOnDown.Object;
					case MouseButton.Right:
						return Buttons.Right.HoverOnDown.Object;
					default:
						return null;
				}
			}
		}

		public bool DownOnUI
		{
			get
			{
				switch (ClickButton)
				{
					case MouseButton.None:
						return false;
					case MouseButton.Left:
						return Buttons.Left.HoverOnDown.IsOverUI;
					case MouseButton.Middle:
						return Buttons.Middle.HoverOnDown.IsOverUI;
					case MouseButton.Right:
						return Buttons.Right.HoverOnDown.IsOverUI;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// Uses the hover saved at the last nonzero scroll.
		/// </summary>
		public bool WheelOnUI => (Wheel.ScrolledDown || Wheel.ScrolledUp) && (Wheel.HoverOnScroll.IsOverUI);

		public int ClickCount
		{
			get
			{
				switch (ClickButton)
				{
					case MouseButton.None:
						return 0;
					case MouseButton.Left:
						return Buttons.Left.ClickCount;
					case MouseButton.Middle:
						return Buttons.Middle.ClickCount;
					case MouseButton.Right:
						return Buttons.Right.ClickCount;
					default:
						return 0;
				}
			}
		}

		public void CopyFrom(ref MouseButtonStates buttons, ref MouseHover hover, ref MousePosition position, MouseButton clickButton, ref MouseWheelState wheel)
		{
			Buttons = buttons;
			Hover = hover;
			Position = position;
			ClickButton = clickButton;
			Wheel = wheel;
		}
	}
}
