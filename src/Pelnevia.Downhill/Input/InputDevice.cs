/*
 * Input enums: controller steering mode, a device bit mask, and whether mouse and keyboard act
 * individually or combined.
 */
using System;

namespace Pelnevia.Downhill.Input {
    public enum ControllerSteerMode {
        Absolute = 0,
        Relative = 5,
        RelativeInverted = 6,
    }

	[Flags]
	public enum InputDevice {
		Gamepad = 1 << 0,
		Keyboard = 1 << 1,
		Mouse = 1 << 2,

		/// <summary>
		/// Mask value 6: Mouse (4) | Keyboard (2).
		/// </summary>
		MouseAndKeyboard = Mouse | Keyboard
	}

    public enum MouseKeyboardMode {
        Individual = 0,
        Combined = 1,
    }
}
