/*
 * Moves the menu camera rig with tweens. Each public method starts tweens on separate channels
 * (scroll, zoom, height, pitch, focus), passing that channel's previous TweenID and keeping the
 * returned one. Each tween callback stores one value and rebuilds the transforms. This object
 * carries the height offset, while its first child carries scroll on x, zoom on z and pitch. A
 * portrait layout pulls the child 11 units back and raises the focus distance by the same amount,
 * so zoom and focus values stay in landscape terms.
 */
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Graphics;
using Pelnevia.Framework.Helper;
using Pelnevia.Framework.Input;
using Pelnevia.Framework.Tween;
using Pelnevia.Framework.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnevia.Downhill.Cameras
{
    public class MenuCamera : CameraBase, IMenuCamera
    {
        const float DOF_DIST_ZOOM_IN = 6.3f;
        const float DOF_DIST_ZOOM_OUT = 13.0f;
        const float DOF_DIST_WORKSHOP = 3.4f;
        const float MENU_ROUTE_PREVIEW_ZOOM_IN = 6f;
        const float MENU_ROUTE_PREVIEW_ZOOM_FROM_SPLASH = -30f;
        const float MENU_WORKSHOP_ZOOM = 1.7f;

        float m_xPosition;
        float m_yPosition;
        float m_zPosition;
        float m_xRotation;
        /// <summary>
        /// 0 in landscape and -11 in portrait; added to the child's z and subtracted in
        /// UpdateFocus.
        /// </summary>
        float m_orientationOffset;

        /// <summary>
        /// Local position at initialization; the height value is applied as an offset from it.
        /// </summary>
        Vector3 m_groupDefaultPosition;
        Transform m_camTransform;

        TweenID m_activeZoomTween;
        TweenID m_activeDOFTween;
        TweenID m_activeScrollTween;
        TweenID m_activeHeightTween;
        TweenID m_activeRotationXTween;

        protected override void OnInitialize()
        {
            m_groupDefaultPosition = transform.localPosition;
            // Expects the camera child at index 0.
            m_camTransform = transform.GetChild(0);
            EventManager.AddListener(RuntimeEvent.CanvasOrientationChange, OnOrientationChange);
            OnOrientationChange();

            // Zero values put the child at its base pose, shifted only by the orientation offset.
            UpdateScroll(0f);
            UpdateZoom(0f);
            UpdateHeight(0f);
            UpdateRotationX(0f);
        }

        void OnDestroy()
        {
            EventManager.RemoveListener(RuntimeEvent.CanvasOrientationChange, OnOrientationChange);
        }

        public void ScrollToPreview(int index, bool softScrolling)
        {
            // Each route preview sits MENU_ROUTE_PREVIEW_DISTANCE further along x, so index 2
            // scrolls to twice that distance.
            var newX = index * ParameterCollection.MENU_ROUTE_PREVIEW_DISTANCE;
            // Without soft scrolling the tween gets a duration of 0.
            m_activeScrollTween = TweenController.StartTween(m_activeScrollTween, m_xPosition, newX, softScrolling ? 0.75f : 0f, UpdateScroll, TweenTransition.EaseBothDouble);
        }

        public void ZoomInFromSplash()
        {
            // Starts 30 units back and reaches 0 over 1.5 s; MenuSplashFinished is raised from the
            // completion callback.
            m_activeZoomTween = TweenController.StartTween(m_activeZoomTween, MENU_ROUTE_PREVIEW_ZOOM_FROM_SPLASH, 0, 1.5f, UpdateZoom, () =>
            {
                EventManager.TriggerEvent(RuntimeEvent.MenuSplashFinished);
            }, TweenTransition.EaseOut);
            m_activeDOFTween = TweenController.StartTween(m_activeDOFTween, 1, DOF_DIST_ZOOM_OUT, 1.5f, UpdateFocus, TweenTransition.EaseOut);
        }

        public void ZoomIn()
        {
            m_activeZoomTween = TweenController.StartTween(m_activeZoomTween, m_zPosition, MENU_ROUTE_PREVIEW_ZOOM_IN, 0.5f, UpdateZoom, TweenTransition.Overshoot);
            m_activeDOFTween = TweenController.StartTween(m_activeDOFTween, FocusDistance, DOF_DIST_ZOOM_IN, 0.5f, UpdateFocus, TweenTransition.Overshoot);
        }

        public void ZoomOut()
        {
            m_activeZoomTween = TweenController.StartTween(m_activeZoomTween, m_zPosition, 0f, 0.3f, UpdateZoom, TweenTransition.AnticipateAndEaseOut);
            m_activeDOFTween = TweenController.StartTween(m_activeDOFTween, FocusDistance, DOF_DIST_ZOOM_OUT, 0.3f, UpdateFocus, TweenTransition.EaseBoth);
        }

        public void GotoWorkshop()
        {
            const float time = 1.0f;
            m_activeZoomTween = TweenController.StartTween(m_activeZoomTween, m_zPosition, MENU_WORKSHOP_ZOOM, time, UpdateZoom, TweenTransition.EaseBothDouble);
            m_activeHeightTween = TweenController.StartTween(m_activeHeightTween, m_yPosition, ParameterCollection.MENU_WORKSHOP_HEIGHT, time, UpdateHeight, TweenTransition.EaseBothDouble);
            // Targets the negative of this object's pitch, so the child counter-rotates and the
            // combined pitch moves toward zero.
            m_activeRotationXTween = TweenController.StartTween(m_activeRotationXTween, m_xRotation, -transform.localEulerAngles.x, time, UpdateRotationX, TweenTransition.EaseBothDouble);
            m_activeDOFTween = TweenController.StartTween(m_activeDOFTween, FocusDistance, DOF_DIST_WORKSHOP, time, UpdateFocus, TweenTransition.EaseBothDouble);
        }

        public void ReturnFromWorkshop()
        {
            const float time = 1.0f;
            m_activeZoomTween = TweenController.StartTween(m_activeZoomTween, m_zPosition, 0, time, UpdateZoom, TweenTransition.EaseBothDouble);
            m_activeHeightTween = TweenController.StartTween(m_activeHeightTween, m_yPosition, 0, time, UpdateHeight, TweenTransition.EaseBothDouble);
            m_activeRotationXTween = TweenController.StartTween(m_activeRotationXTween, m_xRotation, 0, time, UpdateRotationX, TweenTransition.EaseBothDouble);
            m_activeDOFTween = TweenController.StartTween(m_activeDOFTween, FocusDistance, DOF_DIST_ZOOM_OUT, time, UpdateFocus, TweenTransition.EaseBothDouble);
        }

        public void OverlayMenu()
        {
            // Pulls the focus distance in to 1 over 0.25 s.
            m_activeDOFTween = TweenController.StartTween(m_activeDOFTween, FocusDistance, 1, 0.25f, UpdateFocus, TweenTransition.Linear);
        }

        void UpdateScroll(float newX)
        {
            m_xPosition = newX;
            UpdatePosition();
        }

        void UpdateZoom(float newZ)
        {
            m_zPosition = newZ;
            UpdatePosition();
        }

        void UpdateHeight(float newY)
        {
            m_yPosition = newY;
            UpdatePosition();
        }

        void UpdateRotationX(float newX)
        {
            m_xRotation = newX;
            UpdateRotation();
        }

        void UpdatePosition()
        {
            // The orientation offset only changes depth, so the scroll and zoom tweens work in
            // layout-independent values.
            m_camTransform.localPosition = new Vector3(m_xPosition, 0.0f, m_zPosition + m_orientationOffset);
            transform.localPosition = m_groupDefaultPosition + new Vector3(0f, m_yPosition, 0f);
        }

        void UpdateRotation()
        {
            m_camTransform.localRotation = Quaternion.Euler(m_xRotation, 0, 0);
        }

        void UpdateFocus(float value)
        {
            // The offset is subtracted: a value of 13 in portrait gives FocusDistance 13 + 11 =
            // 24, matching the child sitting 11 units further back.
            FocusDistance = value - m_orientationOffset;
        }

        void OnOrientationChange()
        {
            // Recovers the landscape-term focus value with the old offset before it changes;
            // FocusDistance 24 with offset -11 gives 13.
            var offset = FocusDistance + m_orientationOffset;

            if (DeviceOrientationInfo.isLandscape)
            {
                m_orientationOffset = 0.0f;
            }
            else
            {
                m_orientationOffset = -11;
            }

            UpdatePosition();
            // Reapplies that value under the new offset, so a switch to landscape sets
            // FocusDistance back to 13.
            UpdateFocus(offset);
        }
    }
}
