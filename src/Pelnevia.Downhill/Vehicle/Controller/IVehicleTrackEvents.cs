/*
 * Calls a vehicle controller receives for finishing, losing control and obstacle hits.
 */
namespace Pelnevia.Downhill.Vehicle.Controller {
	public interface IVehicleTrackEvents :  IVehicleController
	{
		void OnFinish();
		void OnLoseControl();
		void OnHitObstacle(Impact impact);
	}
}
