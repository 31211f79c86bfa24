// Stand-in for Unity's UnityEngine.Collision and ContactPoint (the real engine cannot be had here).
namespace UnityEngine
{
    /// <summary>Where two colliders touch, as seen by the receiver: the normal points from the other collider to the receiver's.</summary>
    public struct ContactPoint
    {
        private Vector3 m_point;
        private Vector3 m_normal;

        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            m_point = point;
            m_normal = normal;
        }

        public Vector3 point
        {
            get { return m_point; }
        }

        public Vector3 normal
        {
            get { return m_normal; }
        }
    }

    /// <summary>
    /// What an OnCollisionEnter/Stay/Exit receiver learns about the other side: its collider, its
    /// rigidbody (null for a static collider), the velocity of the other side relative to the receiver's
    /// and the contacts (none on exit).
    /// </summary>
    public class Collision
    {
        private readonly Collider m_collider;
        private readonly Rigidbody m_rigidbody;
        private readonly Vector3 m_relativeVelocity;
        private readonly ContactPoint[] m_contacts;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            m_collider = other;
            m_rigidbody = otherBody;
            m_relativeVelocity = relativeVelocity;
            m_contacts = contacts;
        }

        public Collider collider
        {
            get { return m_collider; }
        }

        public Rigidbody rigidbody
        {
            get { return m_rigidbody; }
        }

        /// <summary>The object of the other rigidbody, or of the other collider when it has none.</summary>
        public GameObject gameObject
        {
            get { return m_rigidbody != null ? m_rigidbody.gameObject : m_collider.gameObject; }
        }

        public Vector3 relativeVelocity
        {
            get { return m_relativeVelocity; }
        }

        public ContactPoint[] contacts
        {
            get { return m_contacts; }
        }
    }
}
