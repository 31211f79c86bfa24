/*
 * Vehicle controller facet exposing current steer, accelerate and boost input and a text
 * describing the input mode.
 */
namespace Pelnevia.Downhill.Vehicle.Controller {
    public interface IVehicleInput : IVehicleController {
        float InputSteer { get; }
        float InputAccelerate { get; }
		float InputBoostValue { get; }
        string InputModeDescription { get; }
    }
}
