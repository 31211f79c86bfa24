/*
 * Contract for emitting ground-dependent particles from ground info, pose, emission amount, 2D
 * velocity with its magnitude, and impact strength.
 */
using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Effects {
    public interface IGroundParticles {
		void Emit(
            GroundInfo groundInfo, 
            Vector3 position, 
            Quaternion rotation, 
            float emissionAmount, 
            float velocityMagnitude, 
            Vector2D velocity2D, 
            float impact
        );
    }
}
