/*
 * Vehicle controller facet reporting whether the player controls it and whether it crashed.
 */
namespace Pelnevia.Downhill.Vehicle.Controller
{
    public interface IVehicleState : IVehicleController {
        bool PlayerControlled { get; }
        bool IsCrashed { get; }
    }
}
