/*
 * Supplies a camera with a target that follows a vehicle and looks ahead along a smoothed,
 * speed-scaled velocity. Initialize must run before Update does anything. It stores the movement
 * and input sources and the local flag, and sets up a 40-sample vector average. Each frame, Update
 * pushes the scaled velocity into that average and eases m_softAverageVelocity toward it; lookAt
 * adds the result to the camera position. SetActive registers the target with the play camera or
 * removes it, and disabling the component removes it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.SaveGame.Storage;
using Pelnevia.Framework;
using Pelnevia.Downhill.Debugging;
using Pelnevia.Downhill.Players.Ragdoll;
using Pelnevia.Downhill.Vehicle.Controller;

namespace Pelnevia.Downhill.Players
{
    public class PlayerCameraTarget : MonoBehaviour,
        ICameraTarget
    {
        #region ICameraTarget implementation

        public float cameraIgnoreDistance
        {
            // Local players get float.MaxValue so no finite distance reaches the limit; other
            // players use 150 units.
            get { return m_isLocalPlayer ? float.MaxValue : IGNORE_DISTANCE; }
        }

        public float cameraLockOnDistance
        {
            get { return m_isLocalPlayer ? float.MaxValue : LOCKON_DISTANCE; }
        }

        public CameraTargetPriority cameraTargetPriority
        {
            // Local players rank above others as camera targets, High against Medium.
            get { return m_isLocalPlayer ? CameraTargetPriority.High : CameraTargetPriority.Medium; }
        }

        public Vector3 position
        {
            get { return m_vehicleMovement.CameraPosition; }
        }

        public Vector3 lookAt
        {
            // The look point sits ahead of the vehicle by the smoothed velocity from Update, so
            // the camera leads a moving vehicle.
            get { return m_vehicleMovement.CameraPosition + m_softAverageVelocity; }
        }

        public Vector3 dofPosition
        {
            get { return m_vehicleMovement.CameraPosition; }
        }
                    
        public Vector3 forward
        {
            get { return m_vehicleMovement.Forward; }
        }
        
        public float velocity
        {
            get { return m_vehicleMovement.CurrentSpeedMagnitude2D; }
        }

        #endregion

        public void Initialize(IVehicleMovement vehicleMovement, IVehicleInput vehicleInput, bool isLocalPlayer)
        {
            m_vehicleMovement = vehicleMovement;
            m_vehicleInput = vehicleInput;
            m_isLocalPlayer = isLocalPlayer;

            int averageVelocitySamples = 40;
            // The averager is rebuilt only when it is missing or sized differently, so repeated
            // Initialize calls keep the collected history.
            if (m_averageVelocity == null || m_averageVelocity.Size != averageVelocitySamples)
            {
                m_averageVelocity = new AverageVector3();
                m_averageVelocity.Initialize(averageVelocitySamples);
            }

            m_initialized = true;
        }

        void Update()
        {
            if(!m_initialized) {
                return;
            }

            // Boost input widens the lead; with InputBoostValue 1 the offset doubles.
            float boost = (1f + m_vehicleInput.InputBoostValue);

            // Horizontal components are speed times m_speed2Distance, and the vertical one is
            // scaled by a further 0.125. For an x speed of 20 with no boost, x becomes 20 * 0.22 =
            // 4.4 units.
            m_averageVelocity.Push(new Vector3(
                m_vehicleMovement.CurrentSpeed2D.x * m_speed2Distance * boost,
                m_vehicleMovement.CurrentSpeedY * m_speed2Distance * 0.125f * boost,
                m_vehicleMovement.CurrentSpeed2D.z * m_speed2Distance * boost
                ));

            // The blend rate grows with speed up to a cap of 10; at a 2D speed of 3 and a
            // deltaTime of 0.02, the factor is 0.02 * 4 = 0.08 of the way toward the average.
            m_softAverageVelocity = Vector3.Lerp(m_softAverageVelocity, m_averageVelocity.Average, GameTime.deltaTime * Mathf.Min(10, m_vehicleMovement.CurrentSpeedMagnitude2D + 1f));
        }

        public void SetActive(bool active)
        {
            // Without a play camera the call does nothing, so a target activated before that
            // camera exists is not registered.
            if(CameraManager.playCamera != null)
            {
                if(active)
                {
                    CameraManager.playCamera.AddTarget(this);
                }
                else
                {
                    CameraManager.playCamera.RemoveTarget(this);
                }
            }
        }

        private void OnDisable()
        {
            // Removing the target on disable stops the camera from holding a disabled component.
            SetActive(false);
        }
        
        // Units the players are accounted for distance (swear jar++)
        private const float IGNORE_DISTANCE = 150;
        private const float LOCKON_DISTANCE = 50;

        private bool m_initialized;
        
        // Ref. velocity, not yet speed
        [SerializeField]
        private float m_speed2Distance = 0.22f;

        private IVehicleMovement m_vehicleMovement;
        private IVehicleInput m_vehicleInput;
        private AverageValue<Vector3> m_averageVelocity;
        private Vector3 m_softAverageVelocity;
        /// <summary>
        /// Defaults to local, which gives the widest camera distances, until Initialize sets it.
        /// </summary>
        private bool m_isLocalPlayer = true;
    }
}
