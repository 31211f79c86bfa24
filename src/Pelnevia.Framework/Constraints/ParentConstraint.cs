using UnityEngine;

namespace Pelnevia.Framework.Constraints
{
    /// <summary>
    /// Makes its transform follow a driver as if it were the driver's child, without being one: each frame, after
    /// the driver has moved, it takes the driver's position and those parts of the driver's rotation it is set to follow.
    /// </summary>
    public class ParentConstraint : MonoBehaviour
    {
        /// <summary>
        /// This is null until SetDriver, and LateUpdate does nothing until then.
        /// </summary>
        private Transform m_driver;
        private bool m_followRotationX;
        private bool m_followRotationY;
        private bool m_followRotationZ;
        private Vector3 m_positionOffset;
        private Quaternion m_rotationOffset = Quaternion.identity;

        /// <summary>
        /// Starts following <paramref name="driver"/>. With <paramref name="keepOffset"/> the transform keeps where it is
        /// now relative to the driver; otherwise it goes to the driver's position. The rotation about each axis
        /// (Euler angles x, y and z) is followed only where its flag is set; the others stay zero.
        /// </summary>
        public void SetDriver(Transform driver, bool keepOffset, bool followRotationX, bool followRotationY, bool followRotationZ)
        {
            m_driver = driver;
            m_followRotationX = followRotationX;
            m_followRotationY = followRotationY;
            m_followRotationZ = followRotationZ;

            if (keepOffset)
            {
                // The flags are stored first because FollowedRotation reads them. The offsets are
                // kept in the frame of the followed rotation only.
                Quaternion inverse = Quaternion.Inverse(FollowedRotation());
                // Suppose the driver is at the origin, turned 90° about y with Y followed, and the
                // object is at (1,0,0). The offset is (0,0,1).
                m_positionOffset = inverse * (transform.position - driver.position);
                m_rotationOffset = inverse * transform.rotation;
            }
            else
            {
                m_positionOffset = Vector3.zero;
                m_rotationOffset = Quaternion.identity;
            }
        }

        private void LateUpdate()
        {
            // Unity's == also treats a destroyed driver as null, so following stops when the
            // driver is destroyed.
            if (m_driver == null)
            {
                return;
            }
            Quaternion followed = FollowedRotation();
            transform.SetPositionAndRotation(m_driver.position + followed * m_positionOffset, followed * m_rotationOffset);
        }

        private Quaternion FollowedRotation()
        {
            Vector3 euler = m_driver.eulerAngles;
            // Axes that are not followed are set to zero before Quaternion.Euler recombines the
            // rest. With only Y followed, just the heading is kept.
            return Quaternion.Euler(m_followRotationX ? euler.x : 0f, m_followRotationY ? euler.y : 0f, m_followRotationZ ? euler.z : 0f);
        }
    }
}
