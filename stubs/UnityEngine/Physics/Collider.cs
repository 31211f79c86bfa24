// Stand-in for Unity's UnityEngine.Collider, BoxCollider, SphereCollider and MeshCollider (the real engine cannot be had here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// A shape in the world that rays hit and that overlaps other shapes (see PhysicsWorld).
    /// Each kind of collider gives its world shape: an oriented box or a sphere, placed by the
    /// transform's position, rotation and lossy scale.
    /// </summary>
    public abstract class Collider : Component
    {
        private bool m_enabled = true;
        private bool m_isTrigger;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>A trigger reports overlaps (OnTrigger*) and is not pushed against.</summary>
        public bool isTrigger
        {
            get { return m_isTrigger; }
            set { m_isTrigger = value; }
        }

        /// <summary>The rigidbody on this object or the nearest parent that has one, else null.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                Rigidbody body = GetComponentInParent<Rigidbody>();
                return body != null ? body : null;
            }
        }

        /// <summary>The world axis-aligned box around the collider's shape.</summary>
        public Bounds bounds
        {
            get { return WorldShape().bounds; }
        }

        internal abstract ColliderShape WorldShape();

        internal ColliderShape WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            Transform t = transform;
            Vector3 scaled = Vector3.Scale(localSize, t.lossyScale);
            Vector3 extents = new Vector3(Mathf.Abs(scaled.x), Mathf.Abs(scaled.y), Mathf.Abs(scaled.z)) * 0.5f;
            return ColliderShape.Box(t.TransformPoint(localCenter), t.rotation, extents);
        }
    }

    /// <summary>An oriented box: <c>{"type": "UnityEngine.BoxCollider", "center": [0,0.5,0], "size": [1,1,1], "isTrigger": false}</c>.</summary>
    public class BoxCollider : Collider
    {
        private Vector3 m_center = Vector3.zero;
        private Vector3 m_size = Vector3.one;

        public Vector3 center
        {
            get { return m_center; }
            set { m_center = value; }
        }

        public Vector3 size
        {
            get { return m_size; }
            set { m_size = value; }
        }

        internal override ColliderShape WorldShape()
        {
            return WorldBox(m_center, m_size);
        }
    }

    /// <summary>A sphere; its radius grows with the largest axis of the lossy scale: <c>{"type": "UnityEngine.SphereCollider", "radius": 1}</c>.</summary>
    public class SphereCollider : Collider
    {
        private Vector3 m_center = Vector3.zero;
        private float m_radius = 0.5f;

        public Vector3 center
        {
            get { return m_center; }
            set { m_center = value; }
        }

        public float radius
        {
            get { return m_radius; }
            set { m_radius = value; }
        }

        internal override ColliderShape WorldShape()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            float scale = Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            return ColliderShape.Sphere(t.TransformPoint(m_center), Mathf.Abs(m_radius) * scale);
        }
    }

    /// <summary>
    /// Meshes are not loaded here, so a mesh collider acts on a box: the local bounds of its mesh,
    /// given in the asset as <c>{"type": "UnityEngine.MeshCollider", "m_boundsCenter": [0,0,0], "m_boundsSize": [10,1,10]}</c>.
    /// </summary>
    public class MeshCollider : Collider
    {
        [SerializeField] private Vector3 m_boundsCenter = Vector3.zero;
        [SerializeField] private Vector3 m_boundsSize = Vector3.one;
        private Mesh m_sharedMesh;

        public Mesh sharedMesh
        {
            get { return m_sharedMesh; }
            set { m_sharedMesh = value; }
        }

        internal override ColliderShape WorldShape()
        {
            return WorldBox(m_boundsCenter, m_boundsSize);
        }
    }
}
