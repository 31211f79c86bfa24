/*
 * Fixed-point camera target: the constructor stores position, priority and the lock-on and ignore
 * distances. The position also serves as the look-at and depth-of-field point, with a zero forward
 * vector and zero velocity.
 */
using Pelnevia.Framework;
using Pelnevia.Framework.Constants;
using UnityEngine;

namespace Pelnevia.Downhill.Cameras
{
    public class StaticCameraTarget : ICameraTarget
    {
        /// <summary>
        /// The lock-on distance comes before the ignore distance in the argument list.
        /// </summary>
        public StaticCameraTarget(Vector3 position, CameraTargetPriority priority, float lockOnDistance, float ignoreDistance)
        {
            this.position = position;
            cameraTargetPriority = priority;
            cameraIgnoreDistance = ignoreDistance;
            cameraLockOnDistance = lockOnDistance;
        }

        // Properties from ICameraTarget
        public float cameraIgnoreDistance { get; private set; }
        public float cameraLockOnDistance { get; private set; }
        public CameraTargetPriority cameraTargetPriority { get; private set; }
        public Vector3 position { get; private set; }
        public Vector3 lookAt { get { return position; } }
        public Vector3 dofPosition { get { return position; } }
        public Vector3 forward { get { return Vector3Constant.zero; } }
        public float velocity { get { return 0; } }
    }
}
