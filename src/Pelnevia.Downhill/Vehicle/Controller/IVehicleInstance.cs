/*
 * Lifecycle facet of a vehicle controller: Initialize with a stamina provider, locomotion
 * parameters and a player ID, then prepare, continue or reset runs, set renderers for ragdoll
 * mode, and unload.
 */
using UnityEngine;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.Vehicle.Controller
{
    public interface IVehicleInstance : IVehicleController
    {
		int PlayerID { get; }

        void Initialize(IStaminaProvider playerCharacter, LocomotionParameter parameter, int playerID);
		void PrepareToRun();
		void ContinuedRun();
		void Reset();

		void SetDisableWhenRagdollMode(Renderer[] targets);
        void Unload();
	}
}
