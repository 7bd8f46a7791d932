/*
 * Wheel input of one frame; a zero delta is neither up nor down.
 */
namespace GalroLio
{
	public struct MouseWheelState
	{
		public float WheelDelta;
		public MouseHover HoverOnScroll;

		public bool ScrolledUp => (WheelDelta > 0);

		public bool ScrolledDown => (WheelDelta < 0);
	}
}
