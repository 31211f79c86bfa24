/*
 * Turns Rewired gamepad axes into a steering value and an acceleration value for one player, and
 * switches which Rewired controller maps are enabled for menus and gameplay. Initialize must run
 * first, since every other member reads the stored Rewired player. UpdateInput is then polled and
 * writes Steering and Acceleration, choosing absolute or relative steering from
 * CurrentConfiguration. Absolute steering compares the stick direction with the player's heading
 * as seen from the camera, so it fetches and caches the player and camera transforms lazily
 * through the getters given to Initialize. SetRumble and StopRumble share a counter so that
 * overlapping rumbles end only when the last one expires.
 */
using Pelnevia.Framework;
using Pelnevia.Framework.Constants;
using System;
using UnityEngine;
using Rewired;

namespace Pelnevia.Downhill.Input.Devices
{
    public class GamepadDevice : IInputDevice
    {
        // Rewired ids
        private const int CATEGORY_USER_LAYOUTS = RewiredConsts.Category.DEFAULT;
        private const int CATEGORY_GAMEPLAY = RewiredConsts.Category.GAMEPLAY;
        private const int ACTION_ABSOLUTE_STEERING_X = RewiredConsts.Action.STEER_ABSOLUTE_HORIZONTAL_AXIS;
        private const int ACTION_ABSOLUTE_STEERING_Y = RewiredConsts.Action.STEER_ABSOLUTE_VERTICAL_AXIS;
        private const int ACTION_ACCELERATION = RewiredConsts.Action.ACCELERATION_AXIS;
        private const int ACTION_RELATIVE_STEERING = RewiredConsts.Action.STEER_RELATIVE_AXIS;
        private const int LAYOUT_GAMEPAD_ABSOLUTE = RewiredConsts.Layout.Joystick.STEERINGABSOLUTE;
        private const int LAYOUT_GAMEPAD_RELATIVE = RewiredConsts.Layout.Joystick.STEERINGRELATIVE;
        private const int LAYOUT_GAMEPAD_RELATIVE_INVERTED = RewiredConsts.Layout.Joystick.STEERINGRELATIVEINVERTED;

        // Player as reference to rewired
        private Player m_player;

        // Referencen to player and camera transform for steering calculation
        private Func<Transform> m_getPlayerTransform;
        private Func<Transform> m_getCameraTransform;
        private Transform m_playerTransform;
        private Transform m_cameraTransform;

        // Internal capture variables
        private Vector2D m_absoluteSteerAxis = Vector2DConstant.zero;
        private float m_relativeSteerAxis;
        private Vector2D m_playerForward2D;
        /// <summary>
        /// Number of SetRumble calls whose delayed StopRumble has not run yet.
        /// </summary>
        private int m_overlappingRumble;

        // Current mapping
        private GamepadConfigurations m_currentConfiguration;
        public GamepadConfigurations CurrentConfiguration
        {
            get { return m_currentConfiguration; }
            // Assigning does not touch the Rewired maps: a new configuration reaches the enabled
            // layouts only on the next SetMode call, while UpdateInput uses it at once.
            set
            {
                if (m_currentConfiguration != value)
                {
                    m_currentConfiguration = value;
                }
            }
        }

        // Get buttons out of the player
        public bool GetButton(int buttonID) { return m_player.GetButton(buttonID); }

        // Interface properties
        public float Steering { get; private set; }
        public float Acceleration { get; private set; }
        /// <summary>
        /// Acceleration is squared, so it counts as active beyond a magnitude of 0.1, while
        /// steering counts beyond 0.01.
        /// </summary>
        public bool IsActive { get { return (Acceleration * Acceleration) > 0.01f || Mathf.Abs(Steering) > 0.01f; } }

        // Interface methods
        public void Initialize(Rewired.Player player, Func<Transform> getPlayerTransform, Func<Transform> getCameraTransform)
        {
            // Clears the stick capture; the transform caches are kept and are refetched only once
            // one of them becomes null.
            m_absoluteSteerAxis = default(Vector2D);
            m_getCameraTransform = getCameraTransform;
            m_getPlayerTransform = getPlayerTransform;
            m_player = player;
        }

        private bool GetTransforms()
        {
            // Both cached transforms are reused until either turns null, which includes a
            // destroyed Unity object. After that, both getters are called again on each use until
            // they return objects.
            if (m_playerTransform != null && m_cameraTransform != null)
            {
                return true;
            }

            // this re-fetches the current player and camera instances
            m_playerTransform = m_getPlayerTransform();
            m_cameraTransform = m_getCameraTransform();

            return m_playerTransform != null && m_cameraTransform != null;
        }

        public void UpdateInput()
        {
            // Get acceleration from stick
            Acceleration = m_player.GetAxis(ACTION_ACCELERATION);

            // Detect steering mode
            switch (CurrentConfiguration)
            {
                // A configuration not listed here leaves Steering at its previous value, while
                // Acceleration is still updated.
                case GamepadConfigurations.Absolute:

                    // Get absolute values from stick
                    m_absoluteSteerAxis.x = m_player.GetAxis(ACTION_ABSOLUTE_STEERING_X);
                    m_absoluteSteerAxis.z = m_player.GetAxis(ACTION_ABSOLUTE_STEERING_Y);

                    // calc steering from axis
                    Steering = ProcessAbsoluteSteering(m_absoluteSteerAxis);
                    break;

                case GamepadConfigurations.Relative:
                case GamepadConfigurations.RelativeInverted:

                    // get relative value from stick
                    m_relativeSteerAxis = m_player.GetAxis(ACTION_RELATIVE_STEERING);

                    // calc steering from axis
                    Steering = ProcessRelativeSteering(m_relativeSteerAxis);
                    break;
            }
        }

        private float ProcessAbsoluteSteering(Vector2D absoluteSteerAxis)
        {
            // Without a player or camera there is no heading to compare against, so steering is
            // reported as zero.
            if (!GetTransforms())
            {
                return 0f;
            }

            float steering = 0f;
            // Taken before the axis is normalized so that the stick's deflection still scales the
            // result. The dead zone below, 0.01 squared, is a stick length of 0.1.
            float stickMagnitudeSq = absoluteSteerAxis.sqrMagnitude;

            // dead zone
            if (stickMagnitudeSq > 0.01f)
            {
                // player forward on xz plane
                Vector3 playerForward = m_playerTransform.forward;
                // Flattened so that the player's pitch on a slope does not tilt the heading.
                playerForward.y = 0;

                // convert player forward by camera rotation
                Vector3 camSpacePlayerFwd = m_cameraTransform.InverseTransformDirection(playerForward);

                // camera relative 2d vector for steering calculation
                m_playerForward2D.x = camSpacePlayerFwd.x;
                float verticalAngle = camSpacePlayerFwd.y == 0f ? (camSpacePlayerFwd.x > 0f ? 0f : Mathf.PI) : Mathf.Atan(camSpacePlayerFwd.y / camSpacePlayerFwd.z);
                // Dividing z by cos(atan(y / z)) yields sign(z) * sqrt(y² + z²). This folds the
                // part of the heading that camera pitch moved into y back into z instead of losing
                // it.
                m_playerForward2D.z = camSpacePlayerFwd.z / Mathf.Cos(verticalAngle);

                absoluteSteerAxis.Normalize();
                m_playerForward2D.Normalize();

                // Dot of two unit vectors: 1 when the stick points along the heading, 0 when
                // perpendicular, -1 when opposite.
                steering = Vector2D.Dot(absoluteSteerAxis, m_playerForward2D);

                // determine which way we need to turn
                Vector2D leftSteerVector = new Vector2D(-absoluteSteerAxis.z, absoluteSteerAxis.x);
                // (-z, x) is the stick direction turned a quarter turn, and the sign of the
                // heading's projection onto it decides the turn direction. Mathf.Sign returns 1
                // for zero.
                float steerFactor = Mathf.Sign(Vector2D.Dot(m_playerForward2D, leftSteerVector));

                // allow maximum steering when forward is held
                if (steering < 0f)
                {
                    // The even power makes a negative dot positive and tiny; for example, -0.7
                    // becomes about 0.028. The next line then gives nearly full steering for a
                    // stick pointing away from the heading, while exactly -1 becomes 1 and gives
                    // zero.
                    steering = Mathf.Pow(steering, 10);
                }

                // 1 - d² peaks with a perpendicular stick. Worked: a full stick at 45° ahead gives
                // d ≈ 0.707, so 1 - 0.5 = 0.5 times magnitude² 1. At 135°, d ≈ -0.707 becomes
                // about 0.031 and the result is about 0.999.
                steering = (1f - steering * steering) * stickMagnitudeSq * steerFactor;
            }

            return steering;
        }

        private float ProcessRelativeSteering(float relativeSteerAxis)
        {
            return relativeSteerAxis;
        }

        public void SetMode (bool menuMode, bool textMode)
        {
            // disable all user layouts
            foreach(ControllerMap map in m_player.controllers.maps.GetAllMapsInCategory(CATEGORY_USER_LAYOUTS, ControllerType.Joystick))
            {
                // User-layout maps are enabled exactly when in menu mode; the gamepad does not use
                // textMode.
                map.enabled = menuMode;
            }

            // enable / disable gameplay layouts
            foreach (ControllerMap map in m_player.controllers.maps.GetAllMapsInCategory(CATEGORY_GAMEPLAY, ControllerType.Joystick))
            {
                // Outside menus, only the gameplay map whose layout matches the current
                // configuration is enabled. All others are disabled, and in menu mode all of them
                // are.
                bool toggle = !menuMode && Config2RewiredLayoutID(m_currentConfiguration) == map.layoutId;
                map.enabled = toggle;
            }
        }

        private int Config2RewiredLayoutID(GamepadConfigurations config)
        {
            switch (config)
            {
                case GamepadConfigurations.Absolute:
                    return LAYOUT_GAMEPAD_ABSOLUTE;

                case GamepadConfigurations.Relative:
                    return LAYOUT_GAMEPAD_RELATIVE;

                case GamepadConfigurations.RelativeInverted:
                    return LAYOUT_GAMEPAD_RELATIVE_INVERTED;
            }

            return -1;
        }

        public void SetRumble(float strength, float duration)
        {
            foreach (Joystick joystick in m_player.controllers.Joysticks)
            {
                if (joystick.supportsVibration && joystick.vibrationMotorCount > 0)
                {
                    // Both motors get the same strength.
                    joystick.SetVibration(strength, strength);
                }
            }
            // Each call schedules its own stop after its duration, so the counter tracks pending
            // stops.
            m_overlappingRumble++;
            GameTime.CallDelayed(StopRumble, duration);
        }

        public void StopRumble()
        {
            // Vibration stops only for the last pending stop. Worked: two overlapping SetRumble
            // calls raise the counter to 2. The first stop sees 2 and only decrements to 1; the
            // second sees 1, stops the motors and decrements to 0.
            if (m_overlappingRumble < 2)
            {
                foreach (Joystick joystick in m_player.controllers.Joysticks)
                {
                    if (joystick.supportsVibration && joystick.vibrationMotorCount > 0)
                    {
                        joystick.StopVibration();
                    }
                }
            }
            m_overlappingRumble--;
        }

    }
}
