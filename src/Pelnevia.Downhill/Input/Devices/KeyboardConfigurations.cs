/*
 * Keyboard configurations numbered 0 to 2, including a mouse steering option.
 */
namespace Pelnevia.Downhill.Input.Devices {
    public enum KeyboardConfigurations {
        Default = 0,
        Inverted = 1,
        MouseSteering = 2
    }
}
