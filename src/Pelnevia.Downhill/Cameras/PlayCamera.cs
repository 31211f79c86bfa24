/*
 * Runs the gameplay camera. On initialization it binds an ICameraMovement component and hands it a
 * callback that writes the focus distance. Each LateUpdate between the ReadyToRun and MenuOpened
 * events moves the camera, then applies shake. Targets, soft limits, overrides and view direction
 * pass straight through to the movement component, and fatigue strength goes to the
 * ImageEffect_Fatigue component.
 */
using Pelnevia.Downhill.Cameras.Modifier;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.ImageEffects;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnevia.Downhill.Cameras
{
    public class PlayCamera : CameraBase, IPlayCamera
    {
        /// <summary>
        /// Set in OnInitialize; LateUpdate and the forwarding methods use it without a null check.
        /// </summary>
        public ICameraMovement cameraMovement { get; private set; }

        ImageEffect_Fatigue m_fatigueFX;
        CamShake m_camShake;

        /// <summary>
        /// Off until ReadyToRun fires, so the camera stays still before a run and after a menu
        /// opens.
        /// </summary>
        bool m_update = false;

        // methods
        void LateUpdate()
        {
            if (!m_update)
                return;

            // move camera
            cameraMovement.UpdateCamera();

            // shake camera
            if (m_camShake != null)
            {
                m_camShake.UpdateShake();
            }
        }

        protected override void OnInitialize()
        {
            m_camShake = gameObject.GetComponent<CamShake>(true);
            cameraMovement = GetComponent<ICameraMovement>();
            // The movement reports target distance through UpdateTargetDistance, which sets the
            // focus distance.
            cameraMovement.Initialize(UpdateTargetDistance);
            m_fatigueFX = GetComponent<ImageEffect_Fatigue>();
        }

        void OnEnable()
        {
            // Listeners follow the enabled state, so a disabled camera stops reacting to run and
            // menu events.
            EventManager.AddListener(RuntimeEvent.ReadyToRun, EnableUpdate);
            EventManager.AddListener(RuntimeEvent.MenuOpened, DisableUpdate);
        }

        void OnDisable()
        {
            EventManager.RemoveListener(RuntimeEvent.ReadyToRun, EnableUpdate);
            EventManager.RemoveListener(RuntimeEvent.MenuOpened, DisableUpdate);
        }

        void EnableUpdate()
        {
            m_update = true;
        }

        void DisableUpdate()
        {
            m_update = false;
        }

        public void AddTarget(ICameraTarget target)
        {
            cameraMovement.AddTarget(target);
        }

        public void RemoveTarget(ICameraTarget target)
        {
            cameraMovement.RemoveTarget(target);
        }

        public void AddSoftLimit(SoftLimit limit)
        {
            cameraMovement.AddSoftLimit(limit);
        }

        public void RemoveSoftLimit(SoftLimit limit)
        {
            cameraMovement.RemoveSoftLimit(limit);
        }

        public void Override(CameraModifierParameters newParameter, float blendTime)
        {
            cameraMovement.Override(newParameter, blendTime);
        }

        public void Override(Transform newCameraReplacement, float maxInfluence, float blendTime)
        {
            cameraMovement.Override(newCameraReplacement, maxInfluence, blendTime);
        }

        public void ResetOverride(float blendTime, int resetFlags)
        {
            cameraMovement.ResetOverride(blendTime, resetFlags);
        }

        public void Shake(float intensity, float duration)
        {
            m_camShake.Shake(intensity, duration);
        }

        public float GetViewDirection()
        {
            return cameraMovement.ViewDirection;
        }

        public void SetViewDirection(float headingRotation)
        {
            cameraMovement.ViewDirection = headingRotation;
        }

        public void FatiqueFX(float strength)
        {
            // Writes the strength straight to the effect's field.
            m_fatigueFX.m_strength = strength;
        }

        void UpdateTargetDistance(float distance)
        {
            FocusDistance = distance;
        }
    }
}
