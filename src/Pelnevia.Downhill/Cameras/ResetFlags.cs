/*
 * One bit per flag, so resets combine, e.g. Distance | Pitch = 3.
 */
using System;

namespace Pelnevia.Downhill.Cameras {
	[Flags]
	public enum ResetFlags {
		Distance = 1 << 0,
		Pitch = 1 << 1,
		VerticalShift = 1 << 2,
		Heading = 1 << 3,
		
		ReplacementCamera = 1 << 4
	}

}
