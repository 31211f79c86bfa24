/*
 * Gamepad steering configurations with fixed values 0, 1 and 2.
 */
namespace Pelnevia.Downhill.Input.Devices {
    public enum GamepadConfigurations {
        Absolute = 0,
        Relative = 1,
        RelativeInverted = 2
    }
}
