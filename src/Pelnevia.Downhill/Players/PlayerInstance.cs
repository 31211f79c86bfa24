using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Downhill.Factories;
using UnityEngine;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.Players {
    public class PlayerInstance : IPlayerInstance {
        /// <summary>
        /// Root transform. May contain parent objects (material, scripts)
        /// </summary>
        private Transform m_transform;

        /// <summary>
        /// Direct link to the vehicle instance we are interacting with.
        /// </summary>
        private IVehicleInstance m_vehicleInstance;

        /// <summary>
        /// Transform of the spawned ragdoll.
        /// </summary>
        private Transform m_ragdollTransform;

        private GetPlayerInstance m_getPlayerInstance;
        private GetRagdollInstance m_getRagdollInstance;
        private PlayerCameraTarget m_cameraTarget;

        private bool m_ragdollDirty = true;

        public PlayerInstance(
            GetPlayerInstance playerInstanceCreator,
            GetRagdollInstance ragdollInstanceCreator)
        {
            m_getPlayerInstance = playerInstanceCreator;
            m_getRagdollInstance = ragdollInstanceCreator;
        }

        public IVehicleController vehicleController { get { return m_vehicleInstance; } }

        public Transform playerTransform { get { return m_transform; } }

        public Transform ragDollTransform { get { return m_ragdollTransform; } }

        /// <summary>
        /// Reference to stamina provider that can be shared with e.g. ui element.
        /// </summary>
        public IStaminaInfo staminaInfo
        {
            get; private set;
        }

        public void CreateOrUpdateInstance(bool includeRagdoll, DriverParameter driverParams, VehicleParameter vehicleParams, bool isLocalPlayer)
        {
            // The instance is respawned only when parameters changed; otherwise the existing one
            // is reused.
            if (vehicleParams.isDirty || driverParams.isDirty)
            {
                // since the vehicle contains info of the rider they have to be spawned together.

                m_ragdollDirty = true;
                // The old vehicle and ragdoll are destroyed here, which is why the ragdoll is
                // marked dirty above.
                CleanPlayerInstance();
                // The cached camera target lived on the destroyed object and is looked up again on
                // the new one.
                m_cameraTarget = null;
                CreatePlayerInstance(driverParams, vehicleParams);

                // notify others that vehicleInstance and PlayerInstance has changed
                driverParams.ClearDirtyFlag();
                vehicleParams.ClearDirtyFlag();

                // Fired only after the new instance exists and the dirty flags are cleared.
                EventManager.TriggerEvent(EventCollection.OnPlayerSpawned);
            }
            // When includeRagdoll is false after a respawn, no ragdoll exists until a later call
            // passes true.
            if (m_ragdollDirty && includeRagdoll)
            {
                CreateRagdollInstance();
            }

            if(m_cameraTarget == null)
            {
                m_cameraTarget = m_transform.gameObject.GetComponent<PlayerCameraTarget>(true);
            }

            // for weak connection is it important to define an interface of the vehicle that has to be separated somehow.
            // for now: direct hard-coded connection.
            m_cameraTarget.Initialize(m_vehicleInstance as Vehicle.Controller.IVehicleMovement, m_vehicleInstance as Vehicle.Controller.IVehicleInput, isLocalPlayer);

            // The vehicle is reset on every call, respawned or not.
            m_vehicleInstance.Reset();
        }

        public void Show()
        {
            if (playerTransform != null)
                playerTransform.gameObject.SetActive(true);
            // The ragdoll is hidden in Show as well; only the vehicle instance is displayed.
            if (m_ragdollTransform != null)
                m_ragdollTransform.gameObject.SetActive(false);

            // Requires a prior CreateOrUpdateInstance call, which sets m_cameraTarget.
            m_cameraTarget.SetActive(true);
        }

        public void Hide()
        {
            if (playerTransform != null)
                playerTransform.gameObject.SetActive(false);
            if (m_ragdollTransform != null)
                m_ragdollTransform.gameObject.SetActive(false);

            m_cameraTarget.SetActive(false);
        }

        private void CreatePlayerInstance(DriverParameter driverParams, VehicleParameter vehicleParams)
        {
            var _instance = m_getPlayerInstance(driverParams, vehicleParams);
            m_transform = _instance.transform;
            staminaInfo = m_transform.GetComponent<IStaminaInfo>();
            m_vehicleInstance = _instance.GetComponent<IVehicleInstance>();
        }

        private void CreateRagdollInstance()
        {
            // The ragdoll is created from the current playerTransform, so it must follow
            // CreatePlayerInstance.
            var _ragdollInstance = m_getRagdollInstance(playerTransform);
            m_ragdollTransform = _ragdollInstance.transform;
            m_ragdollDirty = false;
        }

        private void CleanPlayerInstance()
        {
            if(m_vehicleInstance != null)
                m_vehicleInstance.Unload();
            if (m_transform != null)
            {
                Object.Destroy(m_transform.gameObject);
            }
            if (m_ragdollTransform != null)
            {
                Object.Destroy(m_ragdollTransform.gameObject);
            }
        }
    }
}
