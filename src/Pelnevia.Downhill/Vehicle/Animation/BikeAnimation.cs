/*
 * Drives a child Animator for the bike from movement, input and ground-contact components found on
 * the same object in Awake. Each UpdateAnimation call reads those components, smooths steering and
 * acceleration over frame time, and writes steering, acceleration, speed ratio, vertical speed,
 * grounded state and height above ground to the animator. Play caches the inverse max speed used
 * for the speed ratio, so the Velocity parameter stays 0 until Play has run. Pause freezes the
 * animator, and Reset snaps every value to rest.
 */
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework;
using Pelnevia.Framework.Constants;
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Animation
{
	internal class BikeAnimation : MonoBehaviour, IVehicleAnimation
	{
		[SerializeField]
		private float m_animAccelResponsivenss = 15f;

		[SerializeField]
		private float m_animSteerResponsivenss = 3f;

		private Animator m_animator;

		private float m_smoothAnimSteer;

		private float m_smoothAnimAccel;

		private int m_animParamSteering;

		private int m_animParamAcceleration;

		private int m_animParamVelocity;

		private int m_animParamGrounded;

		private int m_animParamHeightAboveGround;

		private int m_animParamVerticalSpeed;

		private float m_wheelContactFront;

		private float m_wheelContactRear;

		private float m_wheelDistanceFront;

		private float m_wheelDistanceRear;

		private float m_speedPercentage;

		private Vector3 m_speed;

		/// <summary>
		/// Set only in Play and stays 0 until then, so the speed ratio is 0 before the first Play.
		/// </summary>
		private float m_invMaxSpeed;

		private bool m_grounded = true;

		private IVehicleMovement m_vehicleMovement;

		private IVehicleState m_vehicleState;

		private IVehicleInput m_vehicleInput;

		private IVehicleGroundContact m_vehicleGroundContact;

		private void Awake()
		{
			m_animator = GetComponentInChildren<Animator>();
			m_animParamSteering = Animator.StringToHash("Steering");
			m_animParamAcceleration = Animator.StringToHash("Acceleration");
			m_animParamVelocity = Animator.StringToHash("Velocity");
			m_animParamGrounded = Animator.StringToHash("Grounded");
			m_animParamHeightAboveGround = Animator.StringToHash("HeightAboveGround");
			m_animParamVerticalSpeed = Animator.StringToHash("VerticalSpeed");
			m_vehicleMovement = GetComponent<IVehicleMovement>();
			m_vehicleState = GetComponent<IVehicleState>();
			m_vehicleInput = GetComponent<IVehicleInput>();
			m_vehicleGroundContact = GetComponent<IVehicleGroundContact>();
		}

		public void UpdateAnimation()
		{
			UpdateExternalParameters();
			SetAnimatorParameters();
		}

		private void UpdateExternalParameters()
		{
			m_wheelContactFront = m_vehicleGroundContact.WheelContactFront;
			m_wheelContactRear = m_vehicleGroundContact.WheelContactRear;
			m_wheelDistanceFront = m_vehicleGroundContact.WheelDistFront;
			m_wheelDistanceRear = m_vehicleGroundContact.WheelDistRear;
			m_speed = new Vector3(m_vehicleMovement.CurrentSpeed2D.x, m_vehicleMovement.CurrentSpeedY, m_vehicleMovement.CurrentSpeed2D.z);
			// Planar speed as a fraction of max speed: 10 at a max of 20 gives 0.5.
			m_speedPercentage = m_vehicleMovement.CurrentSpeedMagnitude2D * m_invMaxSpeed;
			UpdateLocalParameters(m_vehicleInput.InputAccelerate, m_vehicleInput.InputSteer, m_vehicleInput.InputBoostValue);
		}

		public void Reset()
		{
			m_speedPercentage = 0f;
			m_speed = Vector3Constant.zero;
			m_wheelContactFront = 1f;
			m_wheelContactRear = 1f;
			m_grounded = true;
			UpdateLocalParameters(0f, 0f, 0f, setHard: true);
			SetAnimatorParameters();
			m_animator.speed = 1f;
			// Advances the animator by one second at normal speed so blends settle on the reset
			// values at once, even if it was paused.
			m_animator.Update(1f);
		}

		public void Pause()
		{
			m_animator.speed = 0f;
		}

		public void Play()
		{
			m_invMaxSpeed = 1f / m_vehicleMovement.MaxSpeedMagnitude2D;
			m_animator.speed = 1f;
		}

		private void UpdateLocalParameters(float acceleration, float steering, float boostLevel, bool setHard = false)
		{
			// Less wheel contact reduces steering. With combined contact of 1 or more, the factor
			// is 2.5, so an input of 0.3 becomes 0.75. With combined contact of 0.2, the factor is
			// 0.5.
			steering *= Mathf.Min(1f, m_wheelContactFront + m_wheelContactRear) * 2.5f;
			// Boost is added after capping, so the result can exceed 1.
			acceleration = Mathf.Min(1f, acceleration) + boostLevel;
			if (setHard)
			{
				m_smoothAnimAccel = acceleration;
				m_smoothAnimSteer = steering;
			}
			else
			{
				float targetSteer = Mathf.Clamp(steering, -1f, 1f);
				// Cubing keeps the sign and softens small values: 0.75 becomes about 0.42, while
				// ±1 stays ±1.
				targetSteer = targetSteer * targetSteer * targetSteer;
				// The Lerp factor is frame time times responsiveness; at about 60 fps with a
				// responsiveness of 3, each frame moves about 5% of the way toward the target.
				m_smoothAnimSteer = Mathf.Lerp(m_smoothAnimSteer, targetSteer, GameTime.deltaTime * m_animSteerResponsivenss);
				m_smoothAnimAccel = Mathf.Lerp(m_smoothAnimAccel, acceleration, GameTime.deltaTime * m_animAccelResponsivenss);
			}
			m_grounded = m_wheelContactFront > 0.85f || m_wheelContactRear > 0.75f;
		}

		private void SetAnimatorParameters()
		{
			m_animator.SetFloat(m_animParamSteering, m_smoothAnimSteer);
			m_animator.SetFloat(m_animParamAcceleration, m_smoothAnimAccel);
			m_animator.SetFloat(m_animParamVelocity, m_speedPercentage);
			m_animator.SetFloat(m_animParamVerticalSpeed, m_speed.y);
			m_animator.SetBool(m_animParamGrounded, m_grounded);
			if (!m_grounded)
			{
				if (m_speed.y < 0f)
				{
					// The vertical speed is negative, so this is minus the estimated seconds until
					// contact. With distances of 0.3 and 0.5 and a speed of -5, it gives -0.08.
					float timeToGround = (m_wheelDistanceFront + m_wheelDistanceRear) * 0.5f / m_speed.y;
					// If contact is expected within 0.1 s, the bike is reported grounded early so
					// the landing animation can start.
					if (timeToGround > -0.1f)
					{
						m_animator.SetBool(m_animParamGrounded, value: true);
					}
				}
				m_animator.SetFloat(m_animParamHeightAboveGround, Mathf.Min(m_wheelDistanceFront, m_wheelDistanceRear));
			}
		}
	}
}
