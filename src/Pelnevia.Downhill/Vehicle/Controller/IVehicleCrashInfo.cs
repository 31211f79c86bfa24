/*
 * Vehicle controller facet reporting the last crash reason and position.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Controller {
    public interface IVehicleCrashInfo : IVehicleController {
        CrashReason LastCrashReason { get; }
        Vector3 LastCrashPosition { get; }
    }
}
