/*
 * Gives a child object access to its vehicle: Awake fetches the instance, state and movement
 * interfaces from the direct parent into public fields.
 */
using UnityEngine;
using Pelnevia.Downhill.Vehicle.Controller;

namespace Pelnevia.Downhill.Vehicle
{
    public class VehicleRigidbody : MonoBehaviour
    {
        public IVehicleInstance vehicleInstance;
        public IVehicleState vehicleState;
        public IVehicleMovement vehicleMovement;

        void Awake()
        {
            // Each lookup yields null if the parent lacks that interface.
            var vehicle = transform.parent;

            vehicleInstance = vehicle.GetComponent<IVehicleInstance>();
            vehicleState = vehicle.GetComponent<IVehicleState>();
            vehicleMovement = vehicle.GetComponent<IVehicleMovement>();
        }
    }
}
