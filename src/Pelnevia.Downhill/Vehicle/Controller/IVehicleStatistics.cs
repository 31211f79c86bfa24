/*
 * Vehicle controller facet for travel and fall distance and boost percentage.
 */
namespace Pelnevia.Downhill.Vehicle.Controller {
    public interface IVehicleStatistics : IVehicleController {
        float TravelDistance { get; }
        float FallDistance { get; }
		float BoostPercentage { get; }
    }
}
