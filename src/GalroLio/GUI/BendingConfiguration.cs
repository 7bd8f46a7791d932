using System;
namespace GalroLio.GUI {
	/// <summary>
	/// Values are bit flags; None is zero, so any combination can also be tested with HasFlags.
	/// </summary>
	[Flags]
	public enum ReservationType {
		None = 0 << 0,
		Terminal = 1 << 0,
		Bounce = 1 << 1,
	}
	public static class FlagExtentions {
		/// <summary>
		/// True only when every bit in hasFlags is set; asking for None always returns true.
		/// </summary>
		public static bool HasFlags(this ReservationType type, ReservationType hasFlags) => (type & hasFlags) == hasFlags;
	}
}
