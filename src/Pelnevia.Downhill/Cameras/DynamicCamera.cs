/*
 * Positions a follow camera from a set of prioritized targets, one step per call to UpdateCamera.
 * Nothing in this class calls UpdateCamera itself, and it needs Initialize(callback) first. Each
 * step finds the centre of the high-priority targets and bends it toward nearby medium-priority
 * targets. It then takes distance, pitch and vertical-shift limits from DynamicCameraParameters or
 * from sampled modifiers, and maps smoothed target facing and speed into those limits. The
 * spherical offset that results is lifted for ground clearance and line of sight, pushed by soft
 * limits, and pulled toward override transforms by pooled DynamicCameraMatcher instances.
 */
using Pelnevia.Downhill.Cameras.Modifier;
using Pelnevia.Framework;
using Pelnevia.Framework.Constants;
using Pelnevia.Framework.EventSystem;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.Cameras
{
    /// <summary>
    /// DynamicCamera is one camera that covers "follow"
    /// It improves game look by adjusting distance, 
    /// based off character velocity and facing direction
    /// </summary>
    [ExecuteInEditMode]
    public class DynamicCamera : MonoBehaviour, ICameraMovement
    {
        /// <summary>
        /// Length of the downward ground ray, and also the value FindGroundDistance returns on a
        /// miss, so the reported clearance never exceeds 30.
        /// </summary>
        private const float MAX_GROUND_CHECK_DISTANCE = 30f;

        // The direction of the camera around our target. 0 is in the direction of the forward vector.
        [Range(0, 360)] [SerializeField] private float m_heading = 20;

        // Boundaries.
        [Space]
        [SerializeField] private float m_minGroundDistance = 1f;
        /// <summary>
        /// Units per second by which the line-of-sight lift rises while the target centre is hidden
        /// and falls once it is clear again; see CheckGroundCollision.
        /// </summary>
        [SerializeField] private float m_regainLineOfSightSpeed = 1f;
        /// <summary>
        /// Source of the base distance, pitch and vertical-shift limits; its Update blends them
        /// over time, and UpdateCurrentParameter uses them directly when no modifier is sampled.
        /// </summary>
        [SerializeField] private DynamicCameraParameters m_dynamicCameraParameters;

        /// <summary>
        /// Matchers whose fade has ended; Override(Transform, ...) reuses these before allocating
        /// new ones.
        /// </summary>
        private List<DynamicCameraMatcher> m_dynamicCameraMatcherPool;
        /// <summary>
        /// Matchers still moving the camera; UpdateCamera moves each one to the pool once its
        /// Update returns false.
        /// </summary>
        private List<DynamicCameraMatcher> m_dynamicCameraMatcherActive;
        /// <summary>
        /// Created empty by Initialize(), so soft limits added before a later re-initialization are
        /// dropped.
        /// </summary>
        private List<SoftLimit> m_softLimits;
        /// <summary>
        /// Limits actually used this frame: either the DynamicCameraParameters values or the
        /// influence-weighted mix built in UpdateCurrentParameter.
        /// </summary>
        private CameraModifierParameters m_currentParameter;

        // Internal parameters.
        [SerializeField] private AnimationCurve m_distanceCurve;
        /// <summary>
        /// Each curve turns a smoothed blend factor into a fraction that UpdateMotionBasedValues
        /// scales between the current min (0) and max (1).
        /// </summary>
        [SerializeField] private AnimationCurve m_pitchCurve;
        [SerializeField] private AnimationCurve m_verticalShiftCurve;
        /// <summary>
        /// Layers seen by both the ground ray and the line-of-sight ray; both casts ignore trigger
        /// colliders.
        /// </summary>
        [SerializeField] private LayerMask m_collisionLayerMask;

        // Blending
        private AverageValue<float> m_distanceBlend;
        /// <summary>
        /// Running averages of the raw blend factors, so a one-frame jump in facing or speed does
        /// not snap the camera; they are created in Initialize(callback) and cleared in
        /// Initialize().
        /// </summary>
        private AverageValue<float> m_pitchBlend;
        private AverageValue<float> m_verticalShiftBlend;

        /// <summary>
        /// True only after a high-priority target existed when Initialize() ran; UpdateCamera does
        /// nothing while it is false.
        /// </summary>
        private bool m_initialized = false;
        /// <summary>
        /// Upward shift as a multiple of camera distance, applied along the camera's own up axis
        /// after it has been aimed.
        /// </summary>
        private float m_verticalShift;
        /// <summary>
        /// Spherical offset from the target centre, before the ground and line-of-sight lifts are
        /// added.
        /// </summary>
        private Vector3 m_offset;
        private float m_groundOffset;
        /// <summary>
        /// Extra lift built up while the target centre is hidden; OnReset clears it.
        /// </summary>
        private float m_lineOfSightOffset;
        /// <summary>
        /// Extra distance added when a focus point drifts toward the screen edge; OnReset clears
        /// it.
        /// </summary>
        private float m_focusDistance;

        // Cached components.
        private Transform m_transform;
        private Camera m_camera;

        // Runtime parameters.
        private Vector3 m_currentTargetCenter;
        /// <summary>
        /// Centre of the high-priority targets' dofPosition points; used only for the distance
        /// passed to the callback.
        /// </summary>
        private Vector3 m_focalCenter;
        /// <summary>
        /// The first frame's focus interpolation uses this starting value, because
        /// FindHighPriorityTargetPosition runs before UpdateMotionBasedValues recomputes it; later
        /// frames see the previous frame's distance there.
        /// </summary>
        private float m_distance = 20;
        private float m_pitch = 60;
        /// <summary>
        /// Created in Initialize() for this transform. UpdateCamera moves it to the target centre
        /// only after the parameters are read, so each frame's GetModifier uses the position from
        /// the previous frame.
        /// </summary>
        private CameraModifierSampler m_modifierSampler;
        /// <summary>
        /// Ground rays start 15 units above the probe point, so ground slightly above the camera is
        /// still found; FindGroundDistance subtracts this height again, which allows clearances
        /// down to -15.
        /// </summary>
        private readonly Vector3 GROUND_CHECK_OFFSET = new Vector3(0, 15f, 0);

        /// <summary>
        /// High-priority targets set the centre and drive distance and pitch, medium ones can pull
        /// the look point, and low ones are only stored here.
        /// </summary>
        private List<ICameraTarget>
            m_targetHighPriority = new List<ICameraTarget>(),
            m_targetMidPriority = new List<ICameraTarget>(),
            m_targetLowPriority = new List<ICameraTarget>();

        /// <summary>
        /// Receives, at the end of every UpdateCamera, the distance from the final camera position
        /// to m_focalCenter.
        /// </summary>
        private System.Action<float> m_onTargetDistanceUpdate;

        #region Public properites
        /// <summary>
        /// Heading in degrees around the target, read by CalculateOffset each frame.
        /// </summary>
        public float ViewDirection { get { return m_heading; } set { m_heading = value; } }

        public float CurrentDistance { get { return m_distance; } }


        #endregion

        /// <summary>
        /// Files the target under its priority, skipping duplicates, then tries Initialize(). Once
        /// initialized that call returns early, so later additions do not reset the camera. Adding
        /// any target while the high list is empty clears m_initialized, and the next high-priority
        /// addition rebuilds the pools, soft limits and sampler.
        /// </summary>
        public void AddTarget(ICameraTarget value)
        {
            switch (value.cameraTargetPriority)
            {
                case CameraTargetPriority.High:
                    if (!m_targetHighPriority.Contains(value)) m_targetHighPriority.Add(value);
                    break;

                case CameraTargetPriority.Medium:
                    if (!m_targetMidPriority.Contains(value)) m_targetMidPriority.Add(value);
                    break;

                case CameraTargetPriority.Low:
                    if (!m_targetLowPriority.Contains(value)) m_targetLowPriority.Add(value);
                    break;
            }

            Initialize();
        }

        /// <summary>
        /// Looks the target up in the list for its current priority, so an entry stays if
        /// cameraTargetPriority changed after AddTarget. Removing the last high target leaves
        /// m_initialized set; UpdateCamera's own count check stops the updates instead.
        /// </summary>
        public void RemoveTarget(ICameraTarget value)
        {
            switch (value.cameraTargetPriority)
            {
                case CameraTargetPriority.High:
                    if (m_targetHighPriority.Contains(value)) m_targetHighPriority.Remove(value);
                    break;

                case CameraTargetPriority.Medium:
                    if (m_targetMidPriority.Contains(value)) m_targetMidPriority.Remove(value);
                    break;

                case CameraTargetPriority.Low:
                    if (m_targetLowPriority.Contains(value)) m_targetLowPriority.Remove(value);
                    break;
            }
        }

        /// <summary>
        /// Ignores duplicates. m_softLimits only exists after Initialize() has completed its
        /// set-up.
        /// </summary>
        public void AddSoftLimit(SoftLimit limit)
        {
            if (!m_softLimits.Contains(limit)) m_softLimits.Add(limit);
        }

        public void RemoveSoftLimit(SoftLimit limit)
        {
            if (m_softLimits.Contains(limit)) m_softLimits.Remove(limit);
        }

        /// <summary>
        /// All four events route to OnReset, and OnDisable removes the same pairs, so the listeners
        /// exist only while the component is enabled.
        /// </summary>
        private void OnEnable()
        {
            EventManager.AddListener(EventCollection.GameIsPaused, OnReset);
            EventManager.AddListener(EventCollection.ResetSlope, OnReset);
            EventManager.AddListener(EventCollection.SlopeFinish, OnReset);
            EventManager.AddListener(EventCollection.SlopeReady, OnReset);
        }

        private void OnDisable()
        {
            EventManager.RemoveListener(EventCollection.GameIsPaused, OnReset);
            EventManager.RemoveListener(EventCollection.ResetSlope, OnReset);
            EventManager.RemoveListener(EventCollection.SlopeFinish, OnReset);
            EventManager.RemoveListener(EventCollection.SlopeReady, OnReset);
        }

        /// <summary>
        /// Drops the sampled modifiers and the accumulated lifts and focus distance so the next
        /// frame starts from the plain parameters; the blends, parameter transitions and matchers
        /// are left running.
        /// </summary>
        private void OnReset()
        {
            if (m_modifierSampler != null) m_modifierSampler.ClearModifierList();
            m_lineOfSightOffset = 0;
            m_groundOffset = 0;
            m_focusDistance = 0;
        }

        /// <summary>
        /// Must run before Initialize() reaches its clearing step, because that step clears the
        /// three blend objects created here. Each call replaces the callback and the blends, even
        /// when the camera is already initialized.
        /// </summary>
        public void Initialize(System.Action<float> targetDistanceUpdateCallback)
        {
            m_onTargetDistanceUpdate = targetDistanceUpdateCallback;

            m_distanceBlend = new AverageFloat();
            m_pitchBlend = new AverageFloat();
            m_verticalShiftBlend = new AverageFloat();

            m_distanceBlend.Initialize(60, 0);
            m_pitchBlend.Initialize(60, 0);
            m_verticalShiftBlend.Initialize(60, 0);

            Initialize();
        }

        /// <summary>
        /// Without a high-priority target it logs a warning and marks the camera uninitialized. If
        /// already initialized it returns at once. Otherwise it clears the blends, hard-resets the
        /// parameters and any existing matchers, builds empty pools and soft limits, caches the
        /// components and creates the sampler.
        /// </summary>
        private void Initialize()
        {
            if (m_targetHighPriority == null || m_targetHighPriority.Count < 1)
            {
                m_initialized = false;
                Console.LogWarning("Could not initialize FollowCamera, because no high priority target (= player) was found.", ConsoleCategory.Default);
                return;
            }

            if (m_initialized) return;

            m_distanceBlend.Clear(0);
            m_pitchBlend.Clear(0);
            m_verticalShiftBlend.Clear(0);
            m_dynamicCameraParameters.ResetHard();

            // Matchers from an earlier set-up are reset to zero influence before their lists are
            // replaced.
            if (m_dynamicCameraMatcherActive != null)
            {
                for (int i = 0; i < m_dynamicCameraMatcherActive.Count; i++)
                    m_dynamicCameraMatcherActive[i].ResetHard();
            }

            m_dynamicCameraMatcherPool = new List<DynamicCameraMatcher>();
            m_dynamicCameraMatcherActive = new List<DynamicCameraMatcher>();

            m_softLimits = new List<SoftLimit>();

            m_camera = GetComponent<Camera>();
            m_transform = transform;

            m_modifierSampler = CameraModifierSampler.Create(m_transform);

            m_initialized = true;
        }
        #region Public methods

        /// <summary>
        /// Order matters here. The target centre comes first because the modifiers and
        /// line-of-sight rays use it. Parameters come before the motion values because they set the
        /// ranges. The offset comes before the ground check because the probes start from centre
        /// plus offset. Facing ratios and viewport tests use the transform as the previous frame
        /// left it.
        /// </summary>
        public void UpdateCamera()
        {
            if (!m_initialized || m_targetHighPriority.Count < 1) return;

            // Advances any pending parameter transition by this frame's game time before the
            // limits are read.
            m_dynamicCameraParameters.Update(GameTime.deltaTime);

            // Determine target position and focus center.
            m_currentTargetCenter = FindAdvancedTargetPosition();

            UpdateCurrentParameter();

            // Adjust distance and pitch.
            UpdateMotionBasedValues();
            m_offset = CalculateOffset();

            // Slightly adjust position, if ground is too close, 
            // or target center visibility is not clear.
            CheckGroundCollision();

            // The camera sits at the offset plus both lifts, and LookAt then aims it at the
            // centre, so a lift also steepens the view slightly.
            m_transform.position = m_currentTargetCenter + m_offset + new Vector3(0, m_groundOffset + m_lineOfSightOffset, 0);
            m_transform.LookAt(m_currentTargetCenter);

            m_modifierSampler.SetPosition(m_currentTargetCenter);

            // Moves along the camera's own up axis after LookAt without re-aiming, so the target
            // is drawn below screen centre. With vertDelta 0.5 the shift is half the view's
            // half-height at that distance, which puts the target roughly a quarter of the screen
            // below centre.
            m_transform.Translate(0, m_distance * m_verticalShift, 0, Space.Self);

            Vector3 softLimitForce = Vector3.zero;
            // Each limit reports a force for the current position; the sum is applied at 90%.
            for (int i = 0; i < m_softLimits.Count; i++)
                softLimitForce += m_softLimits[i].GetForce(m_transform.position);
            m_transform.position += softLimitForce * 0.9f;

            // Walks backwards so that RemoveAt does not skip an entry. Each active matcher blends
            // the transform the previous one has already moved, so list order affects the result.
            for (int i = m_dynamicCameraMatcherActive.Count - 1; i > -1; i--)
            {
                if (!m_dynamicCameraMatcherActive[i].Update(m_transform, GameTime.deltaTime))
                {
                    m_dynamicCameraMatcherPool.Add(m_dynamicCameraMatcherActive[i]);
                    m_dynamicCameraMatcherActive.RemoveAt(i);
                }
            }

            if (m_onTargetDistanceUpdate != null) m_onTargetDistanceUpdate(Vector3.Distance(m_transform.position, m_focalCenter));
        }

        /// <summary>
        /// Adjust camera distance and pitch angle, based off target motion
        /// </summary>
        private void UpdateMotionBasedValues()
        {
            int targetHighPriorityCount = m_targetHighPriority.Count;
            if (targetHighPriorityCount < 1) return;

            // Facing ratio and speed are averaged over all high-priority targets.
            float facingSum = 0; float velocitySum = 0;
            for (int i = 0; i < targetHighPriorityCount; i++)
            {
                facingSum += CameraFacingRatio(m_targetHighPriority[i].forward);
                velocitySum += m_targetHighPriority[i].velocity;
            }

            float invTargetCount = 1f / targetHighPriorityCount;
            float fac = facingSum * invTargetCount;
            float averageVelocity = velocitySum * invTargetCount;
            // Speed maps linearly to 0..1 and saturates at 25: a speed of 12.5 gives vError 0.5.
            float vError = Mathf.Clamp01(averageVelocity * 0.04f);

            // The pitch factor is 0 when targets face away from the camera (fac 1) and 0.75 to 1
            // when they face it, rising with speed. Example: fac 0.5 and vError 0.5 give 0.5 *
            // 0.875 = 0.4375.
            float pitchBlend = (1f - fac) * (0.75f + 0.25f * vError);
            // The distance factor grows with speed and shrinks as targets face away. It is not
            // clamped and spans -0.75 to 1.25, so the distance curve can be read outside 0..1.
            // Example: fac 0.5 and vError 0.5 give 0.25.
            float distanceBlend = 0.25f + vError - fac;
            float verBlend = fac;

            m_pitchBlend.Push(pitchBlend);
            m_distanceBlend.Push(distanceBlend);
            m_verticalShiftBlend.Push(verBlend);

            // The curves read the averaged factors, not this frame's raw ones.
            float pitch = m_pitchCurve.Evaluate(m_pitchBlend.Average);
            float distance = m_distanceCurve.Evaluate(m_distanceBlend.Average);
            float vertical = m_verticalShiftCurve.Evaluate(m_verticalShiftBlend.Average);

            // Example: min 10, max 30, curve 0.5 and m_focusDistance 2 give 22; because the focus
            // distance is added on top, the result can exceed distanceMax.
            m_distance = (distance * (m_currentParameter.distanceMax - m_currentParameter.distanceMin)) + m_currentParameter.distanceMin + m_focusDistance;
            m_pitch = (pitch * (m_currentParameter.pitchMax - m_currentParameter.pitchMin)) + m_currentParameter.pitchMin;

            float vertDelta = ((vertical * (m_currentParameter.verticalShiftMax - m_currentParameter.verticalShiftMin)) + m_currentParameter.verticalShiftMin);
            // tan(fov/2) is the view's half-height per unit of depth, so vertDelta acts as a
            // fraction of the half-screen; UpdateCamera multiplies by m_distance to get world
            // units.
            m_verticalShift = Mathf.Tan((m_camera.fieldOfView * Mathf.Deg2Rad) * 0.5f) * vertDelta;
        }

        private Vector3 CalculateOffset()
        {
            // Calculate position.
            float ad = m_heading * Mathf.Deg2Rad;
            float pd = m_pitch * Mathf.Deg2Rad;
            float xzDist = Mathf.Cos(pd);

            // Converts spherical to Cartesian in world axes: heading turns around world Y starting
            // from +Z, and pitch rises from the horizontal. Example: heading 0, pitch 60 and
            // distance 20 give (0, 17.32, 10).
            return new Vector3(Mathf.Sin(ad) * xzDist * m_distance, Mathf.Sin(pd) * m_distance, Mathf.Cos(ad) * xzDist * m_distance);
        }

        void FindHighPriorityTargetPosition(out Vector3 center, out Vector3 focalCenter)
        {
            Bounds charBB = new Bounds();
            Bounds dofBB = new Bounds();
            int targetLength = m_targetHighPriority.Count;
            // A floor that any target replaces; a single target at screen centre gives -0.3.
            float k_focus = -10;
            for (int i = 0; i < targetLength; i++)
            {
                // The focus point slides from position toward lookAt as the distance grows,
                // without clamping: at distance 20 it is exactly lookAt, and at 40 it lies as far
                // beyond lookAt again.
                Vector3 focus = Vector3.LerpUnclamped(m_targetHighPriority[i].position, m_targetHighPriority[i].lookAt, m_distance * 0.05f);
                // The first target seeds zero-size bounds, the others are encapsulated, and the
                // bounds centres become the results.
                if (i == 0)
                {
                    charBB = new Bounds(focus, Vector3Constant.zero);
                    dofBB = new Bounds(m_targetHighPriority[i].dofPosition, Vector3Constant.zero);
                }
                else
                {
                    charBB.Encapsulate(focus);
                    dofBB.Encapsulate(m_targetHighPriority[i].dofPosition);
                }
                // The value is positive only when the focus lies outside the central 0.2..0.8
                // viewport band; viewport x 0.9 gives 0.1.
                Vector3 vpPos = m_camera.WorldToViewportPoint(focus);
                k_focus = Mathf.Max(k_focus, Mathf.Abs(vpPos.x - 0.5f) - 0.3f);
                k_focus = Mathf.Max(k_focus, Mathf.Abs(vpPos.y - 0.5f) - 0.3f);
            }
            // The goal is relative to the current focus distance, so it keeps rising while any
            // focus stays outside the band (k 0.1 adds 1) and lies 3 below the current value when
            // a single target is centred.
            float goalDistance = m_focusDistance + k_focus * 10;
            // Eases toward the goal and never below zero; at 60 frames per second it closes about
            // a third of the gap each frame, and Mathf.Lerp clamps the factor at 1 for long
            // frames.
            m_focusDistance = Mathf.Lerp(m_focusDistance, Mathf.Max(goalDistance, 0), GameTime.deltaTime * 20);

            focalCenter = dofBB.center;
            center = charBB.center;
        }

        /// <summary>
        /// Try to factor in all auxiliary targets and find geometric mid point as the focal lookAt
        /// </summary>
        private Vector3 FindAdvancedTargetPosition()
        {
            Vector3 center;
            // Only high-priority targets take part here; m_focalCenter is filled as a side effect.
            FindHighPriorityTargetPosition(out center, out m_focalCenter);

            Vector3 target = center;
            for (int i = 0; i < m_targetMidPriority.Count; i++)
            {
                float dist = (m_targetMidPriority[i].position - center).magnitude;
                // Distances are measured from the high-priority centre. Targets beyond
                // cameraIgnoreDistance have no effect, and inside cameraLockOnDistance the look
                // point snaps to that target's lookAt and the remaining medium targets are
                // skipped.
                if (dist < m_targetMidPriority[i].cameraIgnoreDistance)
                {
                    if (dist < m_targetMidPriority[i].cameraLockOnDistance)
                    {
                        target = m_targetMidPriority[i].lookAt;
                        break;
                    }
                    else
                    {
                        // Between the two radii the look point eases with SmoothStep: lock 5,
                        // ignore 15 and distance 10 give 0.5, halfway between lookAt and the
                        // current point. Several targets in range chain, each blending from the
                        // previous result.
                        float blend = (dist - m_targetMidPriority[i].cameraLockOnDistance) / (m_targetMidPriority[i].cameraIgnoreDistance - m_targetMidPriority[i].cameraLockOnDistance);
                        blend = Mathf.SmoothStep(0, 1, blend);
                        target = Vector3.Lerp(m_targetMidPriority[i].lookAt, target, blend);
                    }
                }
            }

            return target;
        }

        /// <summary>
        /// Returns normalized value [0,1] of how much the velocity vector is similar to the looking / forward vector
        /// </summary>
        private float CameraFacingRatio(Vector3 forward)
        {
            // Angle of the forward vector around the camera's up axis scaled by about 1/π: 1 when
            // it points along the camera's view, 0.5 sideways, about 0 toward the camera. Atan2
            // ignores the vertical part, so a purely vertical forward gives 1.
            Vector3 localDir = m_transform.InverseTransformDirection(forward);
            float ratio = 1f - Mathf.Abs(Mathf.Atan2(localDir.x, localDir.z)) * 0.31831f;

            return ratio;
        }

        public void Override(CameraModifierParameters newParameter, float blendTime)
        {
            m_dynamicCameraParameters.Override(newParameter, blendTime);
        }

        public void Override(Transform newCameraReplacement, float maxInfluence, float blendTime)
        {
            // Matchers are keyed by the source transform's instance ID through their GetHashCode,
            // so a second override with the same transform retargets the existing matcher instead
            // of stacking another one.
            int newCamID = newCameraReplacement.GetInstanceID();
            DynamicCameraMatcher dynamicCameraMatcher = m_dynamicCameraMatcherActive.Find(item => item.GetHashCode() == newCamID);
            if (dynamicCameraMatcher == null)
            {
                // A pooled matcher is reused first; the Override call below sets its source,
                // ceiling and speed.
                if (m_dynamicCameraMatcherPool.Count > 0)
                {
                    dynamicCameraMatcher = m_dynamicCameraMatcherPool[0];
                    m_dynamicCameraMatcherPool.RemoveAt(0);
                }
                else dynamicCameraMatcher = new DynamicCameraMatcher();

                m_dynamicCameraMatcherActive.Add(dynamicCameraMatcher);
            }

            dynamicCameraMatcher.Override(newCameraReplacement, maxInfluence, blendTime);
        }

        public void ResetOverride(float blendTime, int resetFlags)
        {
            m_dynamicCameraParameters.Reset(blendTime, resetFlags);
            // Replacement-camera matchers fade out over the same blend time only when the
            // ReplacementCamera bit is set.
            if ((resetFlags & (int)ResetFlags.ReplacementCamera) > 0)
            {
                for (int i = 0; i < m_dynamicCameraMatcherActive.Count; i++)
                    m_dynamicCameraMatcherActive[i].Reset(blendTime);
            }
        }
        #endregion
        private void UpdateCurrentParameter()
        {
            List<ICameraModifierSource> ccmEffective = m_modifierSampler.GetModifier();
            // Without modifiers, the blended base parameters are used as they are.
            if (ccmEffective.Count == 0)
            {
                m_currentParameter = m_dynamicCameraParameters.CurrentParameters;
                return;
            }

            // Otherwise the sum starts at zero, and each modifier whose influence, refreshed
            // against the target centre, is above 0.001 is added with that weight.
            ResetParameters(ref m_currentParameter);
            for (int ccm = 0; ccm < ccmEffective.Count; ccm++)
            {
                ccmEffective[ccm].UpdateInfluence(m_currentTargetCenter);
                if (ccmEffective[ccm].Parameter.influence > 0.001f)
                {
                    AddParameters(ref m_currentParameter, ccmEffective[ccm].Parameter);
                }
            }

            // A total influence above 1 becomes a weighted average, below 1 the remainder is
            // filled from the base, and exactly 1 is used as summed. Example: influence 0.4 with
            // distanceMax 30 over a base of 20 gives 12 + 0.6 * 20 = 24. If no modifier passes the
            // threshold, the result equals the base.
            if (m_currentParameter.influence > 1)
            {
                NormalizeParameter(ref m_currentParameter);
            }
            else if (m_currentParameter.influence < 1)
            {
                BlendParameterWithDefault(ref m_currentParameter);
            }
        }

        private void AddParameters(ref CameraModifierParameters paramSum, CameraModifierParameters parameter)
        {
            //Parameter as absolute value
            if (parameter.absolute)
            {
                paramSum.distanceMax += parameter.distanceMax * parameter.influence;
                paramSum.distanceMin += parameter.distanceMin * parameter.influence;
                paramSum.pitchMax += parameter.pitchMax * parameter.influence;
                paramSum.pitchMin += parameter.pitchMin * parameter.influence;
                paramSum.verticalShiftMax += parameter.verticalShiftMax * parameter.influence;
                paramSum.verticalShiftMin += parameter.verticalShiftMin * parameter.influence;
            }
            else //Parameter as relative values
            {
                // Relative distance and pitch values multiply the base parameters (1.5 on a base
                // distanceMax of 20 at influence 1 adds 30), while vertical shift is added
                // unscaled in both modes.
                CameraModifierParameters defaultCamParameter = m_dynamicCameraParameters.CurrentParameters;
                paramSum.distanceMax += parameter.distanceMax * defaultCamParameter.distanceMax * parameter.influence;
                paramSum.distanceMin += parameter.distanceMin * defaultCamParameter.distanceMin * parameter.influence;
                paramSum.pitchMax += parameter.pitchMax * defaultCamParameter.pitchMax * parameter.influence;
                paramSum.pitchMin += parameter.pitchMin * defaultCamParameter.pitchMin * parameter.influence;
                paramSum.verticalShiftMax += parameter.verticalShiftMax * parameter.influence;
                paramSum.verticalShiftMin += parameter.verticalShiftMin * parameter.influence;
            }
            // The summed influence decides between normalizing and blending with the default in
            // UpdateCurrentParameter.
            paramSum.influence += parameter.influence;
        }

        private void NormalizeParameter(ref CameraModifierParameters parameter)
        {
            // Only reached when the summed influence exceeds 1; dividing turns the weighted sum
            // into a weighted average, so distance sums of 40 at influence 2 become 20.
            float inv = 1 / parameter.influence;
            parameter.distanceMax *= inv;
            parameter.distanceMin *= inv;
            parameter.pitchMax *= inv;
            parameter.pitchMin *= inv;
            parameter.verticalShiftMax *= inv;
            parameter.verticalShiftMin *= inv;
            parameter.influence = 1;
        }

        private void BlendParameterWithDefault(ref CameraModifierParameters parameter)
        {
            //add on default distance
            float freeInfluence = 1 - parameter.influence;
            // freeInfluence is the share no modifier claimed; influence 0.4 adds 0.6 of each base
            // value.
            CameraModifierParameters defaultValues = m_dynamicCameraParameters.CurrentParameters;
            parameter.distanceMax += defaultValues.distanceMax * freeInfluence;
            parameter.distanceMin += defaultValues.distanceMin * freeInfluence;
            parameter.pitchMax += defaultValues.pitchMax * freeInfluence;
            parameter.pitchMin += defaultValues.pitchMin * freeInfluence;
            parameter.verticalShiftMax += defaultValues.verticalShiftMax * freeInfluence;
            parameter.verticalShiftMin += defaultValues.verticalShiftMin * freeInfluence;
            parameter.influence = 1;
        }

        private void ResetParameters(ref CameraModifierParameters parameter)
        {
            // Clears the limit fields and the influence only; the absolute flag keeps its previous
            // value.
            parameter.distanceMax = 0;
            parameter.distanceMin = 0;
            parameter.pitchMax = 0;
            parameter.pitchMin = 0;
            parameter.verticalShiftMax = 0;
            parameter.verticalShiftMin = 0;
            parameter.influence = 0;
        }

        /// <summary>
        /// Check distance to floor, adjust up or down positon so camera doesn't go underground.
        /// </summary>
        private void CheckGroundCollision()
        {
            // Check for ground objects that may be behind our target center, but between us and our target.
            Vector3 cameraOffset = m_currentTargetCenter + m_offset;
            // The ground probe uses the unlifted camera position. A clearance of 0.4 with
            // m_minGroundDistance 1 asks for a lift of 0.6; enough clearance asks for none.
            float groundDistance = FindGroundDistance(cameraOffset);
            float groundOffset = 0;
            if (groundDistance < m_minGroundDistance)
            {
                groundOffset = m_minGroundDistance - groundDistance;
            }

            // Check for line of sight.
            float distanceRatio;
            // Hysteresis: the first probe is 1 unit below the current lift. If it and the current
            // height are both blocked, the lift grows; if only the lower probe is blocked, the
            // lift is held.
            if (!IsTargetCenterVisible(cameraOffset + new Vector3(0, m_groundOffset + m_lineOfSightOffset - 1f, 0), out distanceRatio))
            {
                if (!IsTargetCenterVisible(cameraOffset + new Vector3(0, m_groundOffset + m_lineOfSightOffset, 0), out distanceRatio))
                {
                    // Not visible at all, raise up.
                    m_lineOfSightOffset += m_regainLineOfSightSpeed * GameTime.deltaTime;
                }
            }
            else
            {
                // If we have some line offset in place, check to see if it can be removed.
                float distanceRatio2;
                // When the lower probe is clear, the lift shrinks only if a probe 2 units down is
                // also clear, so it does not drop back into the obstruction; it only shrinks while
                // positive.
                if (m_lineOfSightOffset > 0 && IsTargetCenterVisible(cameraOffset + new Vector3(0, m_groundOffset + m_lineOfSightOffset - 2f, 0), out distanceRatio2))
                {
                    m_lineOfSightOffset -= m_regainLineOfSightSpeed * GameTime.deltaTime;
                }
            }

            // The ground lift eases toward its target through the framework Damp helper with 0.96
            // and the frame time; the probes above already used the previous value.
            m_groundOffset = Pelnevia.Framework.Helper.Math.Damp(m_groundOffset, groundOffset, 0.96f, GameTime.deltaTime);
        }

        /// <summary>
        /// Raycast to a point below the camera to check the distance between camera and world.
        /// </summary>
        float FindGroundDistance(Vector3 pos)
        {
            // We hit the ground. Set the height bouncing the camera back up, beyond the minimum ground distance.
            RaycastHit hit;
            // Casts 30 units down from 15 above pos. A hit returns the hit distance minus 15, so
            // ground 0.4 below pos gives 0.4 and ground 2 above gives -2; the debug line is
            // magenta on a hit and yellow on a miss.
            if (Physics.Raycast(pos + GROUND_CHECK_OFFSET, Vector3Constant.down, out hit, MAX_GROUND_CHECK_DISTANCE, m_collisionLayerMask, QueryTriggerInteraction.Ignore))
            {
                Debug.DrawLine(pos + GROUND_CHECK_OFFSET, pos + GROUND_CHECK_OFFSET
                    + Vector3Constant.down * hit.distance, Color.magenta);

                return hit.distance - GROUND_CHECK_OFFSET.y;
            }

            Debug.DrawLine(pos + GROUND_CHECK_OFFSET, pos + GROUND_CHECK_OFFSET
                + Vector3Constant.down * MAX_GROUND_CHECK_DISTANCE, Color.yellow);

            return MAX_GROUND_CHECK_DISTANCE;
        }

        /// <summary>
        /// Raycast to the camera target center to see if its visibility is clear.
        /// </summary>
        bool IsTargetCenterVisible(Vector3 pos, out float distanceRatio)
        {
            // Get vector from our current position to the target and test against world.
            RaycastHit hit;
            // The ray aims at the target centre but is limited to m_distance, so only obstacles
            // within that length count. On a hit, distanceRatio rises as the hit nears pos: a hit
            // at 5 of 20 gives 0.75.
            Vector3 camToTarget = m_currentTargetCenter - pos;
            if (Physics.Raycast(pos, camToTarget, out hit, m_distance, m_collisionLayerMask, QueryTriggerInteraction.Ignore))
            {
                // We hit something. Return a distance ratio.
                Debug.DrawLine(pos, pos + (camToTarget.normalized * hit.distance), Color.red);
                distanceRatio = 1f - (hit.distance / m_distance);
                return false;
            }

            Debug.DrawLine(pos, m_currentTargetCenter, Color.green);
            distanceRatio = 0;
            return true;
        }
    }

    /// <summary>
    /// Pulls a transform toward a source transform by an influence that fades in or out along a
    /// SmoothStep curve; DynamicCamera keeps it active while Update returns true.
    /// </summary>
    public class DynamicCameraMatcher
    {
        Transform m_matchSourceTransform;
        float m_influence;
        /// <summary>
        /// Influence reached at the end of a fade-in; the current influence is divided by it when a
        /// new fade starts.
        /// </summary>
        float m_maxInfluence = 1;

        bool m_transition;
        /// <summary>
        /// True fades in toward m_maxInfluence, false fades out toward 0.
        /// </summary>
        bool m_transitionDirection;
        float m_transitionSpeed = 1;
        float m_transitionProgress;

        public DynamicCameraMatcher()
        {
        }

        /// <summary>
        /// Stops any fade and zeroes the influence; the source transform is kept.
        /// </summary>
        public void ResetHard()
        {
            m_transition = false;
            m_transitionProgress = 0;
            m_transitionSpeed = 1;
            m_transitionDirection = false;
            m_influence = 0;
        }

        /// <summary>
        /// Progress starts at the current influence's share of the new ceiling, so an interrupted
        /// fade-in picks up near where it stopped; blendTime uses the same units as the dT given to
        /// Update.
        /// </summary>
        public void Override(Transform sourceTransform, float maxInfluence, float blendTime)
        {
            m_maxInfluence = maxInfluence;
            m_matchSourceTransform = sourceTransform;
            m_transitionSpeed = 1f / blendTime;
            m_transition = true;
            m_transitionProgress = m_influence / m_maxInfluence;
            m_transitionDirection = true;
        }

        /// <summary>
        /// Progress starts at the unspent share, so a matcher at full influence fades from 0, and
        /// one that never faded in ends on its next Update.
        /// </summary>
        public void Reset(float blendTime)
        {
            m_transitionSpeed = 1f / blendTime;
            m_transition = true;
            m_transitionProgress = 1 - m_influence / m_maxInfluence;
            m_transitionDirection = false;
        }

        /// <summary>
        /// Influence follows SmoothStep of the progress, which Mathf clamps to 0..1, and snaps to
        /// its end value once progress reaches 1. Example: blendTime 0.5 and dT 0.1 give progress
        /// 0.2 and 0.104 of the maximum. A false return, with no fade running and influence at most
        /// 0.01, makes DynamicCamera pool the matcher.
        /// </summary>
        public bool Update(Transform target, float dT)
        {
            if (m_transition)
            {
                m_transitionProgress += dT * m_transitionSpeed;
                m_influence = Mathf.SmoothStep(0, m_maxInfluence, m_transitionDirection ? m_transitionProgress : 1 - m_transitionProgress);
                if (m_transitionProgress >= 1f)
                {
                    m_influence = m_transitionDirection ? m_maxInfluence : 0;
                    m_transition = false;
                }
            }

            if (m_transition || m_influence > 0.01f)
            {
                LerpTransforms(target);
                return true;
            }

            return false;
        }

        private void LerpTransforms(Transform target)
        {
            // Position and rotation each move by m_influence of the gap to the source: 1 replaces
            // them, 0.5 lands halfway.
            target.position = Vector3.Lerp(target.position, m_matchSourceTransform.position, m_influence);
            target.rotation = Quaternion.Slerp(target.rotation, m_matchSourceTransform.rotation, m_influence);
        }

        public override int GetHashCode()
        {
            // Returns the source's instance ID so DynamicCamera.Override can find the matcher for
            // an override transform.
            return m_matchSourceTransform.GetInstanceID();
        }
    }

    /// <summary>
    /// Holds the inspector-set default limits and the limits in use, and blends between them over
    /// time: Override aims every channel at new limits, and Reset returns the chosen channels to
    /// the default.
    /// </summary>
    [System.Serializable]
    public class DynamicCameraParameters
    {
        [SerializeField] CameraModifierParameters m_defaultParameter;

        CameraModifierParameters m_blendToParameter;
        CameraModifierParameters m_blendFromParameter;
        CameraModifierParameters m_currentParameter;

        /// <summary>
        /// Channels the running blend writes; channels left out keep their current values.
        /// </summary>
        ResetFlags m_resetFlags;
        bool m_transition;
        float m_transitionSpeed = 1;
        float m_transitionProgress;

        public DynamicCameraParameters()
        {
        }

        public CameraModifierParameters CurrentParameters { get { return m_currentParameter; } }

        /// <summary>
        /// Treats the default as absolute and makes it current at once, stopping any blend.
        /// </summary>
        public void ResetHard()
        {
            m_defaultParameter.absolute = true;
            m_currentParameter = m_defaultParameter;
            m_transition = false;
            m_transitionProgress = 0;
            m_transitionSpeed = 1;
        }

        /// <summary>
        /// Blends every channel from the current limits to newParameter; if newParameter is not
        /// absolute, its values act as multipliers on the default limits.
        /// </summary>
        public void Override(CameraModifierParameters newParameter, float blendTime)
        {
            m_resetFlags = ResetFlags.Distance | ResetFlags.Pitch | ResetFlags.VerticalShift | ResetFlags.Heading;
            m_blendToParameter = newParameter;
            m_blendFromParameter = m_currentParameter;
            m_blendFromParameter.absolute = true;
            m_transitionSpeed = 1f / blendTime;
            m_transition = true;
            m_transitionProgress = 0;
        }

        /// <summary>
        /// Blends only the channels named in resetFlags from the current limits back to the
        /// default.
        /// </summary>
        public void Reset(float blendTime, int resetFlags)
        {
            m_resetFlags = (ResetFlags)resetFlags;

            m_blendFromParameter = m_currentParameter;
            m_blendFromParameter.absolute = true;
            m_blendToParameter = m_defaultParameter;
            m_transitionSpeed = 1f / blendTime;
            m_transition = true;
            m_transitionProgress = 0;
        }

        /// <summary>
        /// Blend camera parameters over time. Keep in mind that these parameters are the most important set when it comes to camera derived actions!
        /// </summary>
        public void Update(float dT)
        {
            // Progress is clamped to 1 and blended one last time before the transition stops, so
            // the targets are reached exactly. Example: blendTime 2 at dT 0.5 gives progress 0.25
            // and weight 0.15625.
            if (m_transition)
            {
                m_transitionProgress += dT * m_transitionSpeed;
                if (m_transitionProgress >= 1f)
                {
                    m_transition = false;
                    m_transitionProgress = 1f;
                }
                BlendParameter(Mathf.SmoothStep(0, 1, m_transitionProgress));
            }
        }

        private void BlendParameter(float overrideWeight)
        {
            // With an absolute target each channel mixes linearly: distanceMax from 20 to 30 at
            // weight 0.5 gives 25.
            float freeInfluence = 1 - overrideWeight;
            if (m_blendToParameter.absolute)
            {
                if (((int)m_resetFlags & (int)ResetFlags.Distance) > 0)
                {
                    m_currentParameter.distanceMax = m_blendFromParameter.distanceMax * freeInfluence + m_blendToParameter.distanceMax * overrideWeight;
                    m_currentParameter.distanceMin = m_blendFromParameter.distanceMin * freeInfluence + m_blendToParameter.distanceMin * overrideWeight;
                }
                if (((int)m_resetFlags & (int)ResetFlags.Pitch) > 0)
                {
                    m_currentParameter.pitchMax = m_blendFromParameter.pitchMax * freeInfluence + m_blendToParameter.pitchMax * overrideWeight;
                    m_currentParameter.pitchMin = m_blendFromParameter.pitchMin * freeInfluence + m_blendToParameter.pitchMin * overrideWeight;
                }
                if (((int)m_resetFlags & (int)ResetFlags.VerticalShift) > 0)
                {
                    m_currentParameter.verticalShiftMax = m_blendFromParameter.verticalShiftMax * freeInfluence + m_blendToParameter.verticalShiftMax * overrideWeight;
                    m_currentParameter.verticalShiftMin = m_blendFromParameter.verticalShiftMin * freeInfluence + m_blendToParameter.verticalShiftMin * overrideWeight;
                }
            }
            else
            {
                // With a relative target the goal is the default times the target's multiplier,
                // vertical shift included, unlike AddParameters in DynamicCamera. A default of 20
                // with multiplier 1.5 aims at 30.
                if (((int)m_resetFlags & (int)ResetFlags.Distance) > 0)
                {
                    m_currentParameter.distanceMax = m_blendFromParameter.distanceMax * freeInfluence + m_defaultParameter.distanceMax * m_blendToParameter.distanceMax * overrideWeight;
                    m_currentParameter.distanceMin = m_blendFromParameter.distanceMin * freeInfluence + m_defaultParameter.distanceMin * m_blendToParameter.distanceMin * overrideWeight;
                }
                if (((int)m_resetFlags & (int)ResetFlags.Pitch) > 0)
                {
                    m_currentParameter.pitchMax = m_blendFromParameter.pitchMax * freeInfluence + m_defaultParameter.pitchMax * m_blendToParameter.pitchMax * overrideWeight;
                    m_currentParameter.pitchMin = m_blendFromParameter.pitchMin * freeInfluence + m_defaultParameter.pitchMin * m_blendToParameter.pitchMin * overrideWeight;
                }
                if (((int)m_resetFlags & (int)ResetFlags.VerticalShift) > 0)
                {
                    m_currentParameter.verticalShiftMax = m_blendFromParameter.verticalShiftMax * freeInfluence + m_defaultParameter.verticalShiftMax * m_blendToParameter.verticalShiftMax * overrideWeight;
                    m_currentParameter.verticalShiftMin = m_blendFromParameter.verticalShiftMin * freeInfluence + m_defaultParameter.verticalShiftMin * m_blendToParameter.verticalShiftMin * overrideWeight;
                }
            }
        }
    }
}
