using System.Collections.Generic;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework.Character;
using UnityEngine;

namespace Pelnevia.Downhill
{
    /// <summary>
    /// Builds the players: their saved driver and vehicle, and the <see cref="PlayerInstance"/> that spawns the
    /// player prefab (<see cref="ResourceCollection.Players.Player"/>) and its ragdoll (<see cref="ResourceCollection.Players.Ragdoll"/>).
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Vehicle slot a player rides; <see cref="Player"/> always rides its first vehicle.
        /// </summary>
        private const int ACTIVE_VEHICLE_SLOT = 0;

        /// <summary>
        /// Creates the player <paramref name="playerID"/> with its saved driver and vehicle, or the defaults when none is saved.
        /// Its instance is spawned later, by <see cref="IPlayer.CreateOrUpdateInstance"/>.
        /// </summary>
        public static IPlayer CreatePlayer(int playerID)
        {
            // No saved driver for this player falls back to a new default driver parameter set, so
            // the player always has one.
            DriverParameter driver = SaveManager.Driver.Load(playerID);
            if (driver == null)
            {
                driver = new DriverParameter(true);
            }

            // Only slot 0 is loaded. A missing save gives a fresh parameter set for that slot
            // instead of null.
            VehicleParameter vehicle = SaveManager.Vehicles.Load(playerID, ACTIVE_VEHICLE_SLOT);
            if (vehicle == null)
            {
                vehicle = new VehicleParameter(ACTIVE_VEHICLE_SLOT);
            }

            // The spawn callback captures playerID, so the vehicle instance knows which player it
            // belongs to. It uses the vehicle parameters it is given, not those loaded here.
            var instance = new PlayerInstance(
                (DriverParameter driverParams, VehicleParameter vehicleParams) => CreatePlayerInstance(playerID, vehicleParams),
                CreateRagdollInstance);

            // The vehicle list always holds exactly one entry, matching ACTIVE_VEHICLE_SLOT.
            return new Player(playerID, driver, new List<VehicleParameter> { vehicle }, instance);
        }

        /// <summary>
        /// <see cref="Factories.GetPlayerInstance"/> of player <paramref name="playerID"/>: spawns the player prefab (one
        /// rider and bike model for every driver and vehicle) and initializes its vehicle (the prefab's stamina, the
        /// vehicle's normalized locomotion parameters, the renderers hidden while the ragdoll is shown), so that the
        /// vehicle can be reset.
        /// </summary>
        private static GameObject CreatePlayerInstance(int playerID, VehicleParameter vehicle)
        {
            GameObject instance = Object.Instantiate(Resources.Load<GameObject>(ResourceCollection.Players.Player));

            IVehicleInstance vehicleInstance = instance.GetComponent<IVehicleInstance>();
            vehicleInstance.Initialize(instance.GetComponent<IStaminaProvider>(), vehicle.NormalizedLocomotionParam, playerID);
            // Collects every renderer under the prefab, children included, so the whole model
            // hides while the ragdoll is shown.
            vehicleInstance.SetDisableWhenRagdollMode(instance.GetComponentsInChildren<Renderer>());

            return instance;
        }

        /// <summary>
        /// <see cref="Factories.GetRagdollInstance"/>: spawns the ragdoll, hidden, with the player's rig as the pose its
        /// parts take over when the vehicle crashes.
        /// </summary>
        private static GameObject CreateRagdollInstance(Transform playerTransform)
        {
            GameObject ragdoll = Object.Instantiate(Resources.Load<GameObject>(ResourceCollection.Players.Ragdoll));

            // Passing true also finds parts on inactive children, so every part gets the source
            // rig.
            RagdollControll[] ragdollParts = ragdoll.GetComponentsInChildren<RagdollControll>(true);
            for (int i = 0; i < ragdollParts.Length; i++)
            {
                ragdollParts[i].SetSourceRig(playerTransform);
            }
            // The rig is assigned before hiding, so each part is set up by the time the ragdoll is
            // first shown.
            ragdoll.SetActive(false);

            return ragdoll;
        }
    }
}
