/*
 * Adds a ReservationType test that is true only when every requested flag bit is set.
 */
using System;
using UnityEngine;

namespace GalroLio.GUI {
	public static class FlagExtentions {
		public static bool HasFlags(this ReservationType type, ReservationType hasFlags) => (type & hasFlags) == hasFlags;
	}
}
