/*
 * Gameplay camera contract extending ICamera with reading and setting the view heading, shake and
 * fatigue effects, and the same target, soft-limit and override calls as ICameraMovement,
 * including a blend time for each override and its reset, whose flags arrive as a plain int.
 */
using UnityEngine;
using Pelnevia.Downhill.Cameras.Modifier;

namespace Pelnevia.Downhill.Cameras  
{
    public interface IPlayCamera : ICamera
    {
        float GetViewDirection();
        void SetViewDirection(float headingRotation);

        void Shake(float intensity, float duration);
        void FatiqueFX(float strength);

        void AddTarget(ICameraTarget target);
        void RemoveTarget(ICameraTarget target);

        void AddSoftLimit(SoftLimit limit);
        void RemoveSoftLimit(SoftLimit limit);

        void Override(CameraModifierParameters parameter, float blendTime);
        void Override(Transform replacementCamera, float maxInfluence, float blendTime);
        void ResetOverride(float blendTime, int resetFlags);
    }
}
