/*
 * Derives steering and acceleration for one player from the cursor's position relative to the
 * player's on-screen position, in three configurations. UpdateInput calls Calculate2DDragInput
 * each frame. That method compares the player's heading as seen from the camera with the direction
 * from the player to the cursor and maps the angle through Angle2Steer; in distance-based mode it
 * also maps cursor distance and angle through Input2Acceleration. Initialize must run first, and
 * the transforms come lazily from its getters. Boost and activity are captured during the
 * calculation, so GetButton and IsActive reflect the last UpdateInput.
 */
using Pelnevia.Framework;
using System;
using UnityEngine;
using Pelnevia.Framework.Constants;
using Rewired;
using Pelnevia.Framework.Helper;

namespace Pelnevia.Downhill.Input.Devices
{
    public class MouseDevice : IInputDevice
    {
        //Constants for magic angles
        private const float RAD_90 = 90 * Mathf.Deg2Rad;
        /// <summary>
        /// Together with RAD_90 above, these are thresholds in radians. At 90° Angle2Steer squares
        /// its curve once more and Input2Acceleration starts blending toward -1, which it reaches
        /// at 170°.
        /// </summary>
        private const float RAD_170 = 170 * Mathf.Deg2Rad;

        // Rewired ids
        private const int CATEGORY_USER_LAYOUTS = RewiredConsts.Category.DEFAULT;
        private const int CATEGORY_GAMEPLAY = RewiredConsts.Category.GAMEPLAY;
        private const int ACTION_BOOST = RewiredConsts.Action.BOOST;
        private const int ACTION_MOUSE_ACCELERATE = RewiredConsts.Action.MOUSE_ACCELERATE;
        private const int ACTION_MOUSE_BRAKE = RewiredConsts.Action.MOUSE_BRAKE;
        private const int MOUSE_BUTTON_ACCELERATE = 29;
        private const int MOUSE_BUTTON_BRAKE = 30;

        // Player as reference to rewired
        private Player m_player;

        // Reference to mouse for mouse position information
        private Mouse m_mouse;

        // Referencen to player and camera transform for steering calculation
        private Func<Transform> m_getPlayerTransform;
        private Func<Transform> m_getCameraTransform;
        private Transform m_playerTransform;
        private Transform m_cameraTransform;
        private Camera m_mainCamera;

        // Internal capture variables
        private Vector2 m_dragStart;
        /// <summary>
        /// Set by Calculate2DDragInput and returned by GetButton for the boost action in every
        /// configuration except WithKeyboard.
        /// </summary>
        private bool m_boost;
        /// <summary>
        /// Whether either mouse drive button was held during the last update; this is the activity
        /// test for DistanceBased.
        /// </summary>
        private bool m_buttonInputActive;

        // Check current mapping
        private MouseConfigurations m_currentConfiguration;
        public MouseConfigurations CurrentConfiguration
        {
            get { return m_currentConfiguration; }
            set
            {
                if (m_currentConfiguration != value)
                {
                    m_currentConfiguration = value;
                }
            }
        }

        // Interface Properties
        public float Steering { get; private set; }
        public float Acceleration { get; private set; }
        public bool IsActive
        {
            get
            {
                switch (m_currentConfiguration)
                {
                    case MouseConfigurations.ButtonBased:
                        // Squared, so ButtonBased counts as active once the magnitude of steering
                        // exceeds 0.1.
                        return (Steering * Steering) > 0.01f;

                    case MouseConfigurations.WithKeyboard:
                        // WithKeyboard counts as active if the mouse was used within the last 0.1
                        // seconds of unscaled time.
                        return (ReInput.time.unscaledTime - m_mouse.GetLastTimeActive()) < 0.1f;

                    case MouseConfigurations.DistanceBased:
                        return m_buttonInputActive;

                    default:
                        return true;
                }
            }
        }

        #region input methods

        public bool GetButton(int buttonID)
        {
            // In mouse-only configurations, boost comes from button combinations computed in
            // Calculate2DDragInput rather than from Rewired.
            if (buttonID == ACTION_BOOST && m_currentConfiguration != MouseConfigurations.WithKeyboard)
            {
                return m_boost;
            }

            return m_player.GetButton(buttonID);
        }
        
        // Interface methods
        public void Initialize(Player player, Func<Transform> getPlayerTransform, Func<Transform> getCameraTransform)
        {

            m_getCameraTransform = getCameraTransform;
            m_getPlayerTransform = getPlayerTransform;
            m_player = player;
            // Cached mouse controller; UpdateInput refetches it each frame.
            m_mouse = player.controllers.Mouse;

            Framework.Console.LogDebug(ConsoleCategory.INPUT, "Initialized MouseDevice for player {0}.", m_player.id);
        }

        private bool GetTransforms()
        {
            // The cached transforms are reused until one becomes null; otherwise both getters are
            // called again and the Camera component is looked up anew.
            if (m_playerTransform != null && m_cameraTransform != null && m_cameraTransform != null)
            {
                return true;
            }

            // this re-fetches the current player and camera instances
            m_playerTransform = m_getPlayerTransform();
            m_cameraTransform = m_getCameraTransform();

            // get camera cast
            if (m_cameraTransform != null)
            {
                // The Camera component is needed for the world-to-viewport and screen-to-viewport
                // conversions.
                m_mainCamera = m_cameraTransform.GetComponent<Camera>();
            }

            return m_playerTransform != null && m_cameraTransform != null && m_cameraTransform != null;
        }

        public void UpdateInput()
        {
            m_mouse = m_player.controllers.Mouse;
            // Always false here, so the steering origin is the player's projected position rather
            // than a stored press point.
            Calculate2DDragInput(false);
        }

        #endregion

        #region dragging functions

        /// <summary>
        /// Handle the mouse drag input
        /// X-Axis = steering
        /// Y-Axis = acceleration
        /// </summary>
        private void Calculate2DDragInput(bool touchCentered)
        {
            // Cleared on every call so that boost and activity reflect only this frame's buttons,
            // even when the early return below is taken.
            m_buttonInputActive = false;
            m_boost = false;

            // Default values
            float acceleration = 0f;
            float steering = 0f;

            // security step
            if (!GetTransforms())
            {
                // Without transforms, both outputs are forced to zero.
                Acceleration = acceleration;
                Steering = steering;
                return;
            }

            bool accelerateButton = m_player.GetButton(ACTION_MOUSE_ACCELERATE);
            bool brakeButton = m_player.GetButton(ACTION_MOUSE_BRAKE);

            // Press edges, used only in touch-centered mode to record where a drag begins.
            bool accelerateButtonDown = m_mouse.GetButtonDownById(MOUSE_BUTTON_ACCELERATE);
            bool brakeButtonDown = m_mouse.GetButtonDownById(MOUSE_BUTTON_BRAKE);

            // Touch Test Mode
            if (touchCentered)
            {
                // A new drag origin is taken when one button goes down while the other is not
                // held, so pressing the second button mid-drag keeps the origin.
                if ((accelerateButtonDown && !brakeButton) || (brakeButtonDown && !accelerateButton))
                {
                    m_dragStart = m_mouse.screenPosition;
                }
            }

            // Distance-based mode steers only while a drive button is held; the other
            // configurations steer from the cursor at all times. In DistanceBased with no button
            // held, steering and acceleration stay zero.
            if (m_currentConfiguration != MouseConfigurations.DistanceBased || accelerateButton || brakeButton)
            {
                Vector2 playerPositionViewport = Vector3Constant.zero;

                // different input methods need different calculations
                if (touchCentered)
                {
                    playerPositionViewport = m_mainCamera.ScreenToViewportPoint(m_dragStart);
                }
                else
                {
                    // Center position in screen space, in the middle of the player
                    playerPositionViewport = m_mainCamera.WorldToViewportPoint(m_playerTransform.position);
                }

                // Both points are in viewport units (0 to 1 across the screen), so the vector and
                // its length do not depend on screen resolution.
                Vector2 mousePositionViewport = m_mainCamera.ScreenToViewportPoint(m_mouse.screenPosition);

                // From the center to the cursor
                Vector2 inputVector = mousePositionViewport - playerPositionViewport;

                // PlayerCam points of the input vector
                Vector3 camSpacePlayerForward = m_cameraTransform.InverseTransformDirection(m_playerTransform.forward);
                // Heading angle in camera space, measured from the camera's forward axis toward
                // its right (x over z). The cursor angle below uses the same convention, from
                // screen up toward screen right, so the two can be subtracted.
                float playerForwardAngle = Mathf.Atan2(camSpacePlayerForward.x, camSpacePlayerForward.z);

                // get angle of the input
                float inputVectorAngle = Mathf.Atan2(inputVector.x, inputVector.y);

                // calculate the remaining steering
                float angleDifferenceRad = Framework.Helper.Math.AngleDifferenceRadian(playerForwardAngle, inputVectorAngle);
                steering = Angle2Steer(angleDifferenceRad);

                // mode checks
                if (m_currentConfiguration == MouseConfigurations.DistanceBased)
                {
                    // calculate the acceleration
                    float inputAcceleration = Input2Acceleration(inputVector.magnitude, Mathf.Abs(angleDifferenceRad));
                    acceleration += inputAcceleration;
                    // In distance-based mode, boost follows the brake button.
                    m_boost = brakeButton;
                }
                else if (m_currentConfiguration == MouseConfigurations.ButtonBased)
                {
                    // Eases the previous acceleration toward 1 (accelerate, which wins if both are
                    // held), -1 (brake) or 0, using deltaTime * 10. At 60 frames per second, that
                    // closes about a sixth of the gap each frame.
                    acceleration = Mathf.Lerp(Acceleration, (accelerateButton ? 1.0f : (brakeButton ? -1f : 0f)), GameTime.deltaTime * 10f);
                    // Holding both buttons boosts in ButtonBased mode. WithKeyboard gets steering
                    // only, and its acceleration stays zero here.
                    m_boost = accelerateButton && brakeButton;
                }
            }

            // capture button state for activity checks
            m_buttonInputActive = accelerateButton || brakeButton;

            // global output
            Acceleration = acceleration;
            Steering = steering;
        }

        /// <summary>
        /// Calculate how much we need to steer, when an angle is passed to the function
        /// Has a focus with gradient towards the front
        /// </summary>
        private float Angle2Steer(float angleDifferenceRad)
        {
            // steering needs is only a fraction of the actual angle
            float steerAngle = -angleDifferenceRad * (2f / Mathf.PI);

            // we need a -1 or 1 in order to curve correctly
            float sign = Mathf.Sign(steerAngle);

            // ( steerAngle - sign(steerAngle) )^2
            float steerCurve = steerAngle - sign;
            // steerAngle scales ±90° to ∓1 and 180° to -2, and this line squares its distance from
            // its sign ±1. That gives 0 at ±90° and 1 at 0° and at 180°; Mathf.Sign counts zero as
            // positive.
            steerCurve = steerCurve * steerCurve;

            // make sure that we are curved correcty, double squaring needed
            if (Mathf.Abs(angleDifferenceRad) > RAD_90)
            {
                // Behind the player, the extra squaring keeps steering close to full over a wider
                // range before it falls to zero at 180°.
                steerCurve *= steerCurve;
            }

            // negate squaring backwards
            float steering = 1f - (steerCurve * steerCurve);

            // Worked: a difference of -45° gives steerAngle 0.5 and curve 0.25, then 1 - 0.0625 =
            // 0.9375, which is 0.879 after squaring. A difference of 135° gives steerAngle -1.5
            // and curve 0.25, then 0.0625, for about -0.992. Both 0° and 180° give 0.
            return (steering * steering) * sign;
        }

        /// <summary>
        /// Nice translation of input curve to acceleratoin
        /// Wolfram Alpha: Plot[-4.1135 + 40.9715x - 113.869x^2 + 109.755x^3, {x, 0, 1}]
        /// </summary>
        public float Input2Acceleration(float inputDelta, float absAngleDifferenceRad)
        {
            // Cubic in viewport distance: about -4.11 at 0, -1.05 at 0.1, 0.40 at 0.2 and 32.7 at
            // 1. The result is not clamped here.
            float acceleration = (109.755f * inputDelta * inputDelta * inputDelta) - (113.869f * inputDelta * inputDelta) + (40.9715f * inputDelta) - 4.1135f;
            if (absAngleDifferenceRad < RAD_90)
            {
                return acceleration;
            }
            else if(absAngleDifferenceRad < RAD_170)
            {
                // Lambda falls linearly from 1 at 90° to 0 at 170°, so the result blends from the
                // cubic value to -1. Worked: at 130°, lambda is 0.5, giving 0.5 * acceleration -
                // 0.5.
                float lambda = 1 - ((absAngleDifferenceRad - RAD_90) / (80 * Mathf.Deg2Rad));
                return (lambda * acceleration) + (lambda - 1);
            }

            // A cursor 170° or more away from the heading always gives full braking.
            return -1f;
        }

        #endregion

        public void SetMode (bool menuMode, bool textMode)
        {
            // disable all user layouts
            foreach (ControllerMap map in m_player.controllers.maps.GetAllMapsInCategory(CATEGORY_USER_LAYOUTS, ControllerType.Mouse))
            {
                // User-layout mouse maps are enabled exactly in menu mode; textMode is not used.
                map.enabled = menuMode;
            }

            // enable / disable gameplay layouts
            foreach (ControllerMap map in m_player.controllers.maps.GetAllMapsInCategory(CATEGORY_GAMEPLAY, ControllerType.Mouse))
            {
                // Outside menus, gameplay maps whose layout matches the configured one are
                // enabled.
                bool toggle = !menuMode && Config2RewiredLayoutID(m_currentConfiguration) == map.layoutId;
                map.enabled = toggle;
            }
        }

        private int Config2RewiredLayoutID(MouseConfigurations config)
        {
            // Every configuration, and any other value, maps to the same default mouse layout, so
            // the configuration does not change which gameplay map is enabled.
            switch (config)
            {
                case MouseConfigurations.DistanceBased:
                    return RewiredConsts.Layout.Mouse.DEFAULT;

                case MouseConfigurations.ButtonBased:
                    return RewiredConsts.Layout.Mouse.DEFAULT;

                case MouseConfigurations.WithKeyboard:
                    return RewiredConsts.Layout.Mouse.DEFAULT;
            }

            return RewiredConsts.Layout.Mouse.DEFAULT;
        }
    }
}
