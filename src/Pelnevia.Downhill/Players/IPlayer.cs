/*
 * Player contract with an ID, an active flag, driver parameters, a vehicle parameter list with one
 * active entry and a scene instance; it also covers setup, saving, creating or updating the
 * instance (optionally with ragdoll), and showing or hiding.
 */
using System.Collections.Generic;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.Players {
    public interface IPlayer {
		int ID { get; }
		bool Active { get; set; }

		DriverParameter driverParams { get; }
		List<VehicleParameter> vehicleParams { get; }
		VehicleParameter activeVehicleParams { get; }

        IPlayerInstance instance { get; }

        void Initialize();
		void Save();
		void CreateOrUpdateInstance(bool includeRagdoll);

		void Show();
		void Hide();
    }
}
