// Stand-in for Unity's UnityEngine.Rigidbody (the real engine cannot be had here).
using System;

namespace UnityEngine
{
    /// <summary>Axes a rigidbody may not move or turn along (world axes).</summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    /// <summary>
    /// A body moved by the physics step (see PhysicsWorld): a non-kinematic body falls with
    /// Physics.gravity when useGravity, moves by its velocity (slowed by drag) and turns by its
    /// angularVelocity (radians per second); MovePosition/MoveRotation take effect at the next step.
    /// A kinematic body moves only by MovePosition/MoveRotation (or its transform).
    /// Asset fields: <c>{"type": "UnityEngine.Rigidbody", "isKinematic": true, "useGravity": false, "drag": 0.1}</c>.
    /// </summary>
    public class Rigidbody : Component
    {
        private const RigidbodyConstraints FreezeRotationAll =
            RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

        private bool m_isKinematic;
        private bool m_useGravity = true;
        private float m_drag;
        private float m_angularDrag = 0.05f;
        private RigidbodyConstraints m_constraints = RigidbodyConstraints.None;
        private Vector3 m_velocity;
        private Vector3 m_angularVelocity;

        [NonSerialized] internal bool m_hasMovePosition;
        [NonSerialized] internal Vector3 m_movePosition;
        [NonSerialized] internal bool m_hasMoveRotation;
        [NonSerialized] internal Quaternion m_moveRotation;

        public bool isKinematic
        {
            get { return m_isKinematic; }
            set { m_isKinematic = value; }
        }

        public bool useGravity
        {
            get { return m_useGravity; }
            set { m_useGravity = value; }
        }

        /// <summary>Linear drag: the velocity loses drag * dt of itself each step.</summary>
        public float drag
        {
            get { return m_drag; }
            set { m_drag = Mathf.Max(0f, value); }
        }

        public float angularDrag
        {
            get { return m_angularDrag; }
            set { m_angularDrag = Mathf.Max(0f, value); }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_constraints; }
            set { m_constraints = value; }
        }

        public bool freezeRotation
        {
            get { return (m_constraints & FreezeRotationAll) == FreezeRotationAll; }
            set { m_constraints = value ? m_constraints | FreezeRotationAll : m_constraints & ~FreezeRotationAll; }
        }

        public Vector3 velocity
        {
            get { return m_velocity; }
            set { m_velocity = value; }
        }

        /// <summary>Radians per second about each world axis.</summary>
        public Vector3 angularVelocity
        {
            get { return m_angularVelocity; }
            set { m_angularVelocity = value; }
        }

        /// <summary>Moves the body to position at the next physics step.</summary>
        public void MovePosition(Vector3 position)
        {
            m_movePosition = position;
            m_hasMovePosition = true;
        }

        /// <summary>Turns the body to rot at the next physics step.</summary>
        public void MoveRotation(Quaternion rot)
        {
            m_moveRotation = rot;
            m_hasMoveRotation = true;
        }

        internal bool IsFrozen(RigidbodyConstraints axis)
        {
            return (m_constraints & axis) != 0;
        }

        /// <summary>Clears the components of a world vector along frozen position axes.</summary>
        internal Vector3 MaskPosition(Vector3 v)
        {
            return new Vector3(
                IsFrozen(RigidbodyConstraints.FreezePositionX) ? 0f : v.x,
                IsFrozen(RigidbodyConstraints.FreezePositionY) ? 0f : v.y,
                IsFrozen(RigidbodyConstraints.FreezePositionZ) ? 0f : v.z);
        }

        /// <summary>Clears the components of an angular velocity about frozen rotation axes.</summary>
        internal Vector3 MaskRotation(Vector3 w)
        {
            return new Vector3(
                IsFrozen(RigidbodyConstraints.FreezeRotationX) ? 0f : w.x,
                IsFrozen(RigidbodyConstraints.FreezeRotationY) ? 0f : w.y,
                IsFrozen(RigidbodyConstraints.FreezeRotationZ) ? 0f : w.z);
        }
    }
}
