/*
 * Scene-side player exposing its vehicle controller, stamina info and player and ragdoll
 * transforms; CreateOrUpdateInstance builds or refreshes it from driver and vehicle parameters,
 * optionally with ragdoll, and is told whether it is the local player.
 */
using UnityEngine;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.Players
{
    public interface IPlayerInstance
    {
		IVehicleController vehicleController { get; }
		IStaminaInfo staminaInfo { get; }

		Transform playerTransform { get; }
		Transform ragDollTransform { get; }

		void CreateOrUpdateInstance(bool includeRagdoll, DriverParameter driverParams, VehicleParameter vehicleParams,  bool isLocalPlayer);

		void Show();
		void Hide();
	}
}
