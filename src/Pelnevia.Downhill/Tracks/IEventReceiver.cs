/*
 * Track object that reacts to a vehicle Impact and can be reset.
 */
namespace Pelnevia.Downhill.Tracks {
	public interface IEventReceiver {
		void Trigger(Vehicle.Impact impact);
		void Reset();
	}
}
