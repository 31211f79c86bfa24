using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Framework.Character
{
    /// <summary>
    /// One ragdoll (e.g. the rider, or the bike) made of bones: the transforms below this component that carry a Rigidbody.
    /// While the animated character runs, the ragdoll rests hidden in its default pose. When it takes over, it copies the
    /// pose of the animated source rig bone by bone (bones are matched by name), takes over the character's velocity and
    /// may grab: hold some of its bones (e.g. the hands) at grab points (e.g. the handle bar) for a while.
    /// </summary>
    public class RagdollControll : MonoBehaviour
    {
        #region Inspector

        /// <summary>Bones that hold on when the ragdoll grabs, e.g. the hands.</summary>
        [SerializeField]
        private Rigidbody[] m_grabBones = new Rigidbody[0];

        /// <summary>Where each grab bone holds on (same order as <see cref="m_grabBones"/>), e.g. the handle bar grips.</summary>
        [SerializeField]
        private Transform[] m_grabPoints = new Transform[0];

        /// <summary>Seconds of game time a grab holds before the bones let go.</summary>
        [SerializeField]
        private float m_grabDuration = 1f;

        #endregion

        private Transform m_sourceRig;
        private Rigidbody[] m_bones;
        private Vector3[] m_defaultLocalPositions;
        private Quaternion[] m_defaultLocalRotations;
        private Vector3[] m_lastGrabPointPositions;
        private float m_grabTimeLeft;

        private void Awake()
        {
            // parents come before their children, so poses can be set bone after bone
            m_bones = GetComponentsInChildren<Rigidbody>(true);
            m_defaultLocalPositions = new Vector3[m_bones.Length];
            m_defaultLocalRotations = new Quaternion[m_bones.Length];
            for (int i = 0; i < m_bones.Length; i++)
            {
                m_defaultLocalPositions[i] = m_bones[i].transform.localPosition;
                m_defaultLocalRotations[i] = m_bones[i].transform.localRotation;
            }
        }

        /// <summary>
        /// Sets the animated character whose pose <see cref="MatchSourceRigPose"/> copies: the root of its hierarchy,
        /// in which each bone of this ragdoll finds the transform of the same name. Called by whoever spawns the ragdoll.
        /// </summary>
        public void SetSourceRig(Transform sourceRig)
        {
            m_sourceRig = sourceRig;
        }

        /// <summary>
        /// Puts each bone at the world position and rotation of the source rig's transform of the same name.
        /// Bones without a counterpart keep their pose relative to their parent bone.
        /// </summary>
        public void MatchSourceRigPose()
        {
            Dictionary<string, Transform> source = new Dictionary<string, Transform>();
            foreach (Transform t in m_sourceRig.GetComponentsInChildren<Transform>(true))
            {
                if (!source.ContainsKey(t.name))
                {
                    source.Add(t.name, t);
                }
            }

            for (int i = 0; i < m_bones.Length; i++)
            {
                Transform sourceBone;
                if (source.TryGetValue(m_bones[i].name, out sourceBone))
                {
                    m_bones[i].transform.SetPositionAndRotation(sourceBone.position, sourceBone.rotation);
                }
            }
        }

        /// <summary>
        /// Sets the bones moving as one body: with <paramref name="velocity"/>, turning at <paramref name="angularVelocity"/>
        /// (radians per second) about the centre of the bones.
        /// </summary>
        public void ApplyVelocity(Vector3 velocity, Vector3 angularVelocity)
        {
            Vector3 centre = Vector3.zero;
            for (int i = 0; i < m_bones.Length; i++)
            {
                centre += m_bones[i].transform.position;
            }
            centre /= Mathf.Max(1, m_bones.Length);

            for (int i = 0; i < m_bones.Length; i++)
            {
                m_bones[i].velocity = velocity + Vector3.Cross(angularVelocity, m_bones[i].transform.position - centre);
                m_bones[i].angularVelocity = angularVelocity;
            }
        }

        /// <summary>
        /// The grab bones take hold of their grab points and hold on for the grab duration (see <see cref="OnUpdate"/>).
        /// </summary>
        public void Grab()
        {
            m_grabTimeLeft = m_grabDuration;
            m_lastGrabPointPositions = new Vector3[m_grabPoints.Length];
            for (int i = 0; i < m_grabPoints.Length; i++)
            {
                m_lastGrabPointPositions[i] = m_grabPoints[i].position;
            }
        }

        /// <summary>
        /// Advances the ragdoll by a frame of game time: while a grab holds, each grab bone is kept at its grab point
        /// and moves with it; once the grab duration has passed, the bones let go and fly on with the point's last velocity.
        /// </summary>
        public void OnUpdate(float deltaTime)
        {
            if (m_grabTimeLeft <= 0f || deltaTime <= 0f)
            {
                return;
            }
            m_grabTimeLeft -= deltaTime;
            for (int i = 0; i < m_grabBones.Length; i++)
            {
                Vector3 point = m_grabPoints[i].position;
                m_grabBones[i].velocity = (point - m_lastGrabPointPositions[i]) / deltaTime;
                m_grabBones[i].MovePosition(point);
                m_lastGrabPointPositions[i] = point;
            }
        }

        /// <summary>
        /// Lets go of any grab, puts every bone back to the pose it had when the ragdoll was created and stops it.
        /// </summary>
        public void ResetToDefaultPose()
        {
            m_grabTimeLeft = 0f;
            for (int i = 0; i < m_bones.Length; i++)
            {
                Transform bone = m_bones[i].transform;
                bone.localPosition = m_defaultLocalPositions[i];
                bone.localRotation = m_defaultLocalRotations[i];
                m_bones[i].velocity = Vector3.zero;
                m_bones[i].angularVelocity = Vector3.zero;
            }
        }
    }
}
