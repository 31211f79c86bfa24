/*
 * Derives a vehicle's handling curves from its locomotion parameters: each getter builds a fresh
 * Unity AnimationCurve whose key times are speeds and whose values come from the MIN/MAX constant
 * pairs scaled by speed, acceleration, handling, braking and grip. Acceleration and steering fall
 * as speed rises, braking rises, and slide drag falls toward the maximum speed. Nothing is cached,
 * and the getters can be called in any order.
 */
using UnityEngine;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.Vehicle
{
    public class Locomotion3DCurves
    {
        const float TOP_SPEED_MAX = 20f;
        const float TOP_SPEED_MIN = 10f;

        /// <summary>
        /// Pairs from here on are used as MIN + p * (MAX - MIN), so p = 0 gives MIN and p = 1 gives
        /// MAX; acceleration 0.5 gives 20 + 0.5 * 80 = 60.
        /// </summary>
        const float TOP_ACCELERATION_MAX = 100f;
        const float TOP_ACCELERATION_MIN = 20f;

        const float TOP_HANDLING_MAX = 70f;
        const float TOP_HANDLING_MIN = 50f;

        const float LOW_HANDLING_MAX = 30f;
        const float LOW_HANDLING_MIN = 5f;

        const float TOP_BRAKE_MAX = 22f;
        const float TOP_BRAKE_MIN = 13f;

        const float LOW_BRAKE_MAX = 9f;
        const float LOW_BRAKE_MIN = 5f;

        const float TOP_SLIDE_DRAG_MAX = 0.998f;
        const float TOP_SLIDE_DRAG_MIN = 0.99f;

        const float LOW_SLIDE_DRAG_MAX = 0.88f;
        const float LOW_SLIDE_DRAG_MIN = 0.80f;

        /// <summary>
        /// Every getter reads this field again and returns a new curve.
        /// </summary>
        LocomotionParameter m_parameter;

        public Locomotion3DCurves(LocomotionParameter parameter) {
            m_parameter = parameter;
        }

        /// <summary>
        /// Speed parameter 0 gives 10, 0.5 gives 15 and 1 gives 20; the acceleration and slide drag
        /// curves end at this same value.
        /// </summary>
        public float MaxSpeed
        {
            get { return m_parameter.speed * TOP_SPEED_MIN + TOP_SPEED_MIN; }
        }

        /// <summary>
        /// With speed 0.5, acceleration 0.5 and grip 0.25 the keys are (0, 51), (2.25, 54), (7.5,
        /// 30), (11.25, 7.5), (15, 0), reaching zero at MaxSpeed; a grip this low puts the first
        /// key below the second.
        /// </summary>
        public AnimationCurve InputScaleAcceleration
        {
            get
            {
                var keyframes = new Keyframe[5];

                float vDelta1 = m_parameter.speed * TOP_SPEED_MIN + TOP_SPEED_MIN;
                // For parameters within 0..1 this stays within 0.08..0.92, keeping vDelta2 below
                // vDelta1 so key times ascend.
                float accelerationChange = (m_parameter.acceleration * 1.2f - m_parameter.speed * 0.2f) * 0.6f + 0.2f;
                float vDelta2 = accelerationChange * vDelta1;
                float vDelta1_in = Mathf.Lerp(0.0f, vDelta2, 0.3f);
                float vDelta1_out = Mathf.Lerp(vDelta2, vDelta1, 0.5f);
                
                float accelLimit = TOP_ACCELERATION_MIN + m_parameter.acceleration * (TOP_ACCELERATION_MAX - TOP_ACCELERATION_MIN);

                float accelFactor = Mathf.Sqrt(m_parameter.grip) * 0.3f + 0.7f;

                keyframes[0] = new Keyframe(0.0f, accelLimit * accelFactor, 0.0f, 0.0f);
                keyframes[1] = new Keyframe(vDelta1_in, accelLimit * 0.9f, 0.0f, 0.0f);
                keyframes[2] = new Keyframe(vDelta2, accelLimit * 0.5f, 0.0f, 0.0f);
                keyframes[3] = new Keyframe(vDelta1_out, accelLimit * 0.125f, 0.0f, 0.0f);
                keyframes[4] = new Keyframe(vDelta1, 0.0f, 0.0f, 0.0f);

                var curve = new AnimationCurve(keyframes);

                // Only the inner keys are smoothed; the end keys keep their zero tangents, so the
                // curve starts and ends flat.
                curve.SmoothTangents(1, 0.0f);
                curve.SmoothTangents(2, 0.0f);
                curve.SmoothTangents(3, 0.0f);
                
                return curve;
            }
        }


        /// <summary>
        /// Falls to a floor of steeringBase instead of zero. With speed and handling 0.5: (0, 60),
        /// (5, 55.75), (10, 38.75), (15, 22.8125), (20, 17.5), the last key lying past MaxSpeed's
        /// 15.
        /// </summary>
        public AnimationCurve InputScaleSteer
        {
            get
            {
                var keyframes = new Keyframe[5];

                float vDelta1 = (m_parameter.speed + 1.5f) * TOP_SPEED_MIN * 0.5f + TOP_SPEED_MIN;
                float steerChange = m_parameter.handling * 0.6f + 0.2f;
                float vDelta2 = steerChange * vDelta1;
                float vDelta1_in = Mathf.Lerp(0.0f, vDelta2, 0.5f);
                float vDelta1_out = Mathf.Lerp(vDelta2, vDelta1, 0.5f);

                float steeringBase = LOW_HANDLING_MIN + m_parameter.handling * (LOW_HANDLING_MAX - LOW_HANDLING_MIN);
                // steering is the drop from the top value to the base, so key 0 equals the top
                // handling value itself.
                float steering = TOP_HANDLING_MIN + m_parameter.handling * (TOP_HANDLING_MAX - TOP_HANDLING_MIN) - steeringBase;

                keyframes[0] = new Keyframe(0.0f, steeringBase + steering, 0.0f, 0.0f);
                keyframes[1] = new Keyframe(vDelta1_in, steeringBase + steering * 0.9f, 0.0f, 0.0f);
                keyframes[2] = new Keyframe(vDelta2, steeringBase + steering * 0.5f, 0.0f, 0.0f);
                keyframes[3] = new Keyframe(vDelta1_out, steeringBase + steering * 0.125f, 0.0f, 0.0f);
                keyframes[4] = new Keyframe(vDelta1, steeringBase, 0.0f, 0.0f);

                var curve = new AnimationCurve(keyframes);

                curve.SmoothTangents(1, 0.0f);
                curve.SmoothTangents(2, 0.0f);
                curve.SmoothTangents(3, 0.0f);

                return curve;
            }
        }


        /// <summary>
        /// Rises with speed, with a small dip at key 2 (0.85 after 0.9). With speed, braking,
        /// handling and grip all 0.5: (0, 5.25), (2.625, 12.3375), (5.25, 11.94375), (17.5,
        /// 13.125).
        /// </summary>
        public AnimationCurve InputScaleBrake
        {
            get
            {
                var keyframes = new Keyframe[4];

                float vDelta1 = (m_parameter.speed + 1f) * TOP_SPEED_MIN * 0.5f + TOP_SPEED_MIN;
                float brakeChange = (2.0f - m_parameter.braking - m_parameter.handling) * 0.5f * 0.2f + 0.2f;
                float vDelta2 = brakeChange * vDelta1 * (2.5f - m_parameter.grip) * 0.5f;
                float vDelta1_in = Mathf.Lerp(0.0f, vDelta2, 0.5f);

                float breakFactor = m_parameter.grip * 0.5f + 0.5f;
                float brakingBase = breakFactor * (LOW_BRAKE_MIN + m_parameter.braking * (LOW_BRAKE_MAX - LOW_BRAKE_MIN));
                float braking = breakFactor * (TOP_BRAKE_MIN + m_parameter.braking * (TOP_BRAKE_MAX - TOP_BRAKE_MIN)) - brakingBase;

                keyframes[0] = new Keyframe(0.0f, brakingBase, 0.0f, 0.0f);
                keyframes[1] = new Keyframe(vDelta1_in, brakingBase + braking * 0.9f, 0.0f, 0.0f);
                keyframes[2] = new Keyframe(vDelta2, brakingBase + braking * 0.85f, 0.0f, 0.0f);
                keyframes[3] = new Keyframe(vDelta1, brakingBase + braking, 0.0f, 0.0f);

                // Keyframe is a struct, so tangents are written into the array before the curve is
                // built. Key 0 aims at half of key 1's value: (6.16875 - 5.25) / 2.625 = 0.35 in
                // the example, gentler than the straight 2.7; key 1 gets -0.15 on both sides.
                keyframes[0].outTangent = (keyframes[1].value * 0.5f - keyframes[0].value) / (keyframes[1].time - keyframes[0].time);
                keyframes[1].outTangent = (keyframes[2].value - keyframes[1].value) / (keyframes[2].time - keyframes[1].time);
                keyframes[1].inTangent = keyframes[1].outTangent;

                var curve = new AnimationCurve(keyframes);
                curve.SmoothTangents(2, 0.0f);
                
                return curve;
            }
        }

        /// <summary>
        /// With speed and grip 0.5: (0, 0.994), (7.5, 0.917), (15, 0.84); higher grip raises both
        /// drag ends and moves the middle key later.
        /// </summary>
        public AnimationCurve SlideDragBasedOnSpeed
        {
            get
            {
                var keyframes = new Keyframe[3];

                float maxSpeed = m_parameter.speed * TOP_SPEED_MIN + TOP_SPEED_MIN;

                float xChange = m_parameter.grip * 0.4f + 0.3f;
                float vDelta1 = xChange * maxSpeed;

                float topSlideDrag = TOP_SLIDE_DRAG_MIN + m_parameter.grip * (TOP_SLIDE_DRAG_MAX - TOP_SLIDE_DRAG_MIN);
                float lowSlideDrag = LOW_SLIDE_DRAG_MIN + m_parameter.grip * (LOW_SLIDE_DRAG_MAX - LOW_SLIDE_DRAG_MIN);
                float slideDragRange = topSlideDrag - lowSlideDrag;

                keyframes[0] = new Keyframe(0.0f, lowSlideDrag + slideDragRange, 0.0f, 0.0f);
                keyframes[1] = new Keyframe(vDelta1, lowSlideDrag + slideDragRange * 0.5f, 0.0f, 0.0f);
                keyframes[2] = new Keyframe(maxSpeed, lowSlideDrag, 0.0f, 0.0f);

                // The middle tangent is 2.5 times the end-to-end slope, about -0.0257 in the
                // example; the end keys stay flat and no smoothing is applied.
                keyframes[1].outTangent = 2.5f * (keyframes[2].value - keyframes[0].value) / (keyframes[2].time - keyframes[0].time);
                keyframes[1].inTangent = keyframes[1].outTangent;

                var curve = new AnimationCurve(keyframes);

                return curve;
            }
        }
    }
}
