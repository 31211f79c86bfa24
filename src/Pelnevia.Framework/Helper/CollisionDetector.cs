using System;
using UnityEngine;

namespace Pelnevia.Framework.Helper
{
    /// <summary>
    /// Passes the collision messages of its object on as events, so that a script elsewhere (e.g. on the ragdoll's root)
    /// can listen to the collisions of each body part.
    /// </summary>
    public class CollisionDetector : MonoBehaviour
    {
        public event Action<Collision> CollisionEnter;
        public event Action<Collision> CollisionStay;

        private void OnCollisionEnter(Collision collision)
        {
            if (CollisionEnter != null)
            {
                CollisionEnter(collision);
            }
        }

        private void OnCollisionStay(Collision collision)
        {
            if (CollisionStay != null)
            {
                CollisionStay(collision);
            }
        }
    }
}
