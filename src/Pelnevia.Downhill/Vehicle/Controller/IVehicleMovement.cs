/*
 * Vehicle controller facet for motion: a settable position plus an offset call, forward and camera
 * positions, speed split into a 2D part and a vertical part with 2D and 3D magnitudes, heading,
 * front and rear sliding, and top 2D speed.
 */
using UnityEngine;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Vehicle.Controller
{
    public interface IVehicleMovement : IVehicleController {
        Vector3 CurrentPosition { get; set; }
        Vector3 Forward { get; }

        void OffsetPosition (Vector3 offset);

        Vector3 CameraPosition { get; }

        Vector2D CurrentSpeed2D { get; }
        float CurrentSpeedY { get; }
        
        float CurrentSpeedMagnitude2D { get; }
        float CurrentSpeedMagnitude3D { get; }

        float CurrentHeading { get; }
        
        float CurrentRearSliding { get; }
        float CurrentFrontSliding { get; }

        float MaxSpeedMagnitude2D { get; }
    }
}
