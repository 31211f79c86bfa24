/*
 * Source of camera modifier parameters that returns a float influence for a given world position.
 */
using UnityEngine;
using Pelnevia.Downhill.Cameras.Modifier;

namespace Pelnevia.Downhill.Cameras.Modifier
{
    public interface ICameraModifierSource
    {
        float UpdateInfluence(Vector3 position);

        CameraModifierParameters Parameter { get; }
    }
}
