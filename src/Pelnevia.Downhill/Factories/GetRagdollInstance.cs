/*
 * Factory delegate returning a ragdoll GameObject for a player transform.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Factories {
    public delegate GameObject GetRagdollInstance(Transform playerTransform);
}
