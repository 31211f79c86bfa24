/*
 * Tracks which camera modifier sources a followed point is inside. Create builds a trigger sphere
 * of radius 1 with a kinematic rigidbody on the camera modifier layer. SetPosition stores a target
 * that FixedUpdate moves the body to. Trigger enter and exit events add and remove
 * ICameraModifierSource components in a list that GetModifier hands out.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Cameras.Modifier
{
    public class CameraModifierSampler : MonoBehaviour
    {
        Transform m_transform;
        Rigidbody m_rigidbody;
        Vector3 m_worldPosition;

        /// <summary>
        /// GetModifier returns this same list instance, so callers see later trigger changes. A
        /// source reached through two colliders is added twice and removed once per exit.
        /// </summary>
        readonly List<ICameraModifierSource> m_activeModifierList = new List<ICameraModifierSource>(4);

        public static CameraModifierSampler Create(Transform parent)
        {
            // trigger
            var g = new GameObject("FollowCamera_TriggerCollider");
            var sampler = g.AddComponent<CameraModifierSampler>();
            sampler.m_transform = g.transform;
            // Assigning parent keeps the object's world pose.
            sampler.m_transform.parent = parent;
            var s = g.AddComponent<SphereCollider>();
            s.radius = 1.0f;
            s.isTrigger = true;
            // Unity reports trigger overlaps only when one side has a rigidbody; being kinematic,
            // it moves only where MovePosition sends it.
            var r = g.AddComponent<Rigidbody>();
            r.isKinematic = true;
            r.useGravity = false;
            r.freezeRotation = true;
            sampler.m_rigidbody = r;
            g.layer = LayerCollection.CameraModifierLayer;

            return sampler;
        }

        void Awake()
        {
            Console.LogWarning("Tracking of CameraModifier requires improvement (non critical performance / GC issue)!", ConsoleCategory.Camera, this);
        }

        public void SetPosition(Vector3 worldPosition)
        {
            m_worldPosition = worldPosition;
        }

        public void ClearModifierList()
        {
            m_activeModifierList.Clear();
        }

        void FixedUpdate()
        {
            m_rigidbody.MovePosition(m_worldPosition);
        }

        public List<ICameraModifierSource> GetModifier()
        {
            return m_activeModifierList;
        }

        void OnTriggerEnter(Collider other)
        {
            ICameraModifierSource source = other.GetComponent<ICameraModifierSource>();

            if (source != null)
            {
                m_activeModifierList.Add(source);
            }
        }

        void OnTriggerExit(Collider other)
        {
            ICameraModifierSource source = other.GetComponent<ICameraModifierSource>();

            if (source != null && m_activeModifierList.Contains(source))
            {
                m_activeModifierList.Remove(source);
            }
        }
    }
}
