// Stand-in for Unity's UnityEngine.Physics, RaycastHit and QueryTriggerInteraction (the real engine cannot be had here).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Whether a query hits trigger colliders; UseGlobal follows Physics.queriesHitTriggers.</summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    /// <summary>What a ray hit: the point, the surface normal there, the distance from the ray's origin, and the collider.</summary>
    public struct RaycastHit
    {
        private Vector3 m_point;
        private Vector3 m_normal;
        private float m_distance;
        private Collider m_collider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            m_point = point;
            m_normal = normal;
            m_distance = distance;
            m_collider = collider;
        }

        public Vector3 point
        {
            get { return m_point; }
        }

        public Vector3 normal
        {
            get { return m_normal; }
        }

        public float distance
        {
            get { return m_distance; }
        }

        public Collider collider
        {
            get { return m_collider; }
        }

        public Rigidbody rigidbody
        {
            get { return m_collider != null ? m_collider.attachedRigidbody : null; }
        }

        /// <summary>The transform of the rigidbody hit, or of the collider when it has none.</summary>
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                return body != null ? body.transform : m_collider != null ? m_collider.transform : null;
            }
        }
    }

    /// <summary>
    /// Ray queries against the colliders of the loaded scenes, gravity, and which collider pairs may touch.
    /// The stepping itself (bodies, overlaps, messages) is in PhysicsWorld.
    /// </summary>
    public static class Physics
    {
        private const int IgnoreRaycastLayer = 2;
        private const int DefaultRaycastLayers = ~(1 << IgnoreRaycastLayer);

        private static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);
        private static bool s_queriesHitTriggers = true;
        private static readonly HashSet<long> s_ignoredPairs = new HashSet<long>();
        private static readonly int[] s_layerCollisionMasks = BuildLayerCollisionMatrix();

        public static Vector3 gravity
        {
            get { return s_gravity; }
            set { s_gravity = value; }
        }

        /// <summary>Whether queries with QueryTriggerInteraction.UseGlobal hit triggers (true, as Unity's default).</summary>
        public static bool queriesHitTriggers
        {
            get { return s_queriesHitTriggers; }
            set { s_queriesHitTriggers = value; }
        }

        #region raycast

        /// <summary>
        /// The nearest enabled collider of an active live object on a layer in layerMask that the ray from
        /// origin along direction enters within maxDistance. Triggers count as queryTriggerInteraction says.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f)
            {
                return false;
            }
            Vector3 dir = direction.normalized;
            bool hitTriggers = queryTriggerInteraction == QueryTriggerInteraction.Collide
                || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && s_queriesHitTriggers);
            float nearest = maxDistance;
            bool found = false;
            foreach (Collider collider in PhysicsWorld.ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && !hitTriggers))
                {
                    continue;
                }
                float distance;
                Vector3 normal;
                if (collider.WorldShape().Raycast(origin, dir, nearest, out distance, out normal) && (!found || distance < nearest))
                {
                    nearest = distance;
                    hitInfo = new RaycastHit(origin + dir * distance, normal, distance, collider);
                    found = true;
                }
            }
            return found;
        }

        #endregion

        #region collision pairs

        /// <summary>Makes the two colliders pass through each other (or touch again when ignore is false).</summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            long key = PairKey(collider1, collider2);
            if (ignore)
            {
                s_ignoredPairs.Add(key);
            }
            else
            {
                s_ignoredPairs.Remove(key);
            }
        }

        internal static bool IsIgnored(Collider a, Collider b)
        {
            return s_ignoredPairs.Count > 0 && s_ignoredPairs.Contains(PairKey(a, b));
        }

        internal static long PairKey(Object a, Object b)
        {
            long ia = (uint)a.GetInstanceID();
            long ib = (uint)b.GetInstanceID();
            return ia < ib ? (ia << 32) | ib : (ib << 32) | ia;
        }

        internal static bool LayersCollide(int layerA, int layerB)
        {
            return (s_layerCollisionMasks[layerA & 31] & (1 << (layerB & 31))) != 0;
        }

        /// <summary>
        /// Stands for the project's Physics settings (the layer collision matrix, not among the scripts):
        /// every layer touches every layer, except the helper layers the code gives its probes, which touch
        /// only their counterpart: the vehicle's TrackRegionChecker only the TrackRegion box (its handler
        /// expects a TrackRegionCollider), the camera's CameraModifier sampler only CameraModifier spheres,
        /// and post-processing volumes nothing.
        /// </summary>
        private static int[] BuildLayerCollisionMatrix()
        {
            int[] masks = new int[32];
            for (int i = 0; i < 32; i++)
            {
                masks[i] = ~0;
            }
            CollideOnly(masks, "TrackRegionChecker", "TrackRegion");
            CollideOnly(masks, "TrackRegion", "TrackRegionChecker");
            CollideOnly(masks, "CameraModifier", "CameraModifier");
            CollideOnly(masks, "PostProcessing");
            return masks;
        }

        private static void CollideOnly(int[] masks, string layerName, params string[] others)
        {
            int layer = LayerMask.NameToLayer(layerName);
            for (int i = 0; i < 32; i++)
            {
                masks[i] &= ~(1 << layer);
            }
            masks[layer] = 0;
            foreach (string otherName in others)
            {
                int other = LayerMask.NameToLayer(otherName);
                masks[layer] |= 1 << other;
                masks[other] |= 1 << layer;
            }
        }

        #endregion
    }
}
