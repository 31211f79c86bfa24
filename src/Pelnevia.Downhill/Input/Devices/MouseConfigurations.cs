/*
 * Mouse control configurations with fixed values 0, 1 and 2.
 */
namespace Pelnevia.Downhill.Input.Devices {
    public enum MouseConfigurations {
        DistanceBased = 0,
        ButtonBased = 1,
        WithKeyboard = 2
    }
}
