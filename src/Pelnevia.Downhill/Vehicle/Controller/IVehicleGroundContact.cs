/*
 * Vehicle controller facet giving front and rear wheel contact, wheel distance and impact values,
 * plus a GroundInfo.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Controller
{
    public interface IVehicleGroundContact : IVehicleController
    {
        float WheelContactFront { get; }
        float WheelContactRear { get; }

        float WheelDistFront { get; }
        float WheelDistRear { get; }

        float ImpactFront { get; }
        float ImpactRear { get; }

        GroundInfo GroundInfo { get; }
    }
}
