/*
 * Anything a camera can follow: position, look-at, forward and depth-of-field points, speed,
 * priority, and distances for locking on or ignoring it.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Cameras
{
    public interface ICameraTarget 
    {
        Vector3 position { get; }
        Vector3 lookAt { get; }
        Vector3 forward { get; }
        Vector3 dofPosition { get; }
        float velocity { get; }

        CameraTargetPriority cameraTargetPriority { get; }
        float cameraLockOnDistance { get; }
        float cameraIgnoreDistance { get; }
    }
}
