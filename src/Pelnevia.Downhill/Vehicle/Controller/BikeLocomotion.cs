/*
 * Moves a downhill bike by its own kinematic integration rather than by the physics engine, with
 * raycasts for ground, water, wheel contact and suspension, and hands over to a ragdoll on a
 * crash. Initialize must run first to cache components, build the input and speed curves and
 * register event listeners; PrepareToRun and Reset restore a run, and the GameRun event switches
 * from forced braking to user input. Update turns player input, boost and stamina into steer,
 * accelerate and brake values. FixedUpdate uses those values to sum wheel forces, integrate
 * velocity, follow the ground, update pitch and check for lost control or a crash. Crash freezes
 * the collision rigidbody and starts the ragdoll from the last velocity, and LateUpdate moves the
 * suspension joints to match the ground.
 */
using Pelnevia.Downhill.Analytics;
using Pelnevia.Downhill.Effects;
using Pelnevia.Downhill.Input;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.SaveGame.Parameter;
using Pelnevia.Downhill.Vehicle.Animation;
using Pelnevia.Downhill.Tracks.Grounds;
using Pelnevia.Framework;
using Pelnevia.Framework.Character;
using UnityEngine;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Helper;
using Constants = Pelnevia.Framework.Constants;

using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill.Vehicle.Controller {
	/// <summary>Implements raycast based bike locomotion with crash detection and ragdoll handover.</summary>
	public class BikeLocomotion : MonoBehaviour, IVehicleInstance, IVehicleCrashInfo, IVehicleMovement, IVehicleInput, IVehicleState, IVehicleTrackEvents, IVehicleGroundContact, IVehicleStatistics, IRequiredGroundInfo, IVehicleController
	{
		/// <summary>
		/// Length of every downward ground raycast; each ray starts one unit above its origin, so
		/// ground more than 59 units below is treated as out of bounds.
		/// </summary>
		private const float MAX_RAYCAST_DIST 		= 60f;
		private const float BIKE_MESH_OFFSET_Y 		= 0f;
		/// <summary>
		/// Forward speed below this value, at zero pitch, makes the rider lose control; forward
		/// speed below twice this value causes a crash.
		/// </summary>
		private const float MAX_BACKWARD_SPEED 		= -5f;
		private static Color WHEEL_GIZMO_COLOR 		= new Color(0.2f, 1f, 0.4f);
		/// <summary>
		/// Used both as a multiplier and as a distance. As a multiplier, wheel contact drops from 1
		/// at zero wheel distance to 0 at 0.5. As a distance, it decides whether pitch follows the
		/// ground, and it is the rear suspension ray length.
		/// </summary>
		private const float INV_WHEEL_CONTACT_DISTANCE = 2f;

		#region Private Parameter from inspector
		#region Layer, Components & Dimensions
		/// <summary>
		/// The ground and water masks filter the separate raycasts for terrain and water immersion.
		/// The wheel center transforms are the raycast origins for forces and contact, and the
		/// suspension joints are only moved for animation.
		/// </summary>
		[Header("Layer, Components & Dimensions")]
		[SerializeField] private LayerMask m_groundLayerMask;
		[SerializeField] private LayerMask m_waterLayerMask;
		[SerializeField] private Transform m_wheelCenterTransformFront;
		[SerializeField] private Transform m_wheelCenterTransformRear;
		[SerializeField] private Transform m_wheelSuspensionJointFront;
		[SerializeField] private Transform m_wheelSuspensionJointRear;
		[SerializeField] private Transform m_collisionRigidbody;
		/// <summary>
		/// Local forward offset of the center of gravity; the torque from each wheel force is
		/// measured from this point in AddForceAtPoint.
		/// </summary>
		[SerializeField] [Range(-0.2f, 0.2f)] private float m_centerOfGravityShift;
		/// <summary>
		/// Front wheel force is multiplied by 1 plus this value and rear wheel force by 1 minus it,
		/// so 0.2 gives 1.2 and 0.8.
		/// </summary>
		[SerializeField] [Range(-0.5f, 0.5f)] private float m_forceBalance;
		[SerializeField] private Transform m_headJoint;
		#endregion

		#region Physics

		[SerializeField] private float m_wheelRadius 		= 0.5f;
		[Header("Phycis")]
		[SerializeField] private float m_velocityDrag 		= 1f;
		[SerializeField] private float m_airDrag 			= 0.025f;
		[SerializeField] private float m_maxWaterDrag 		= 1.5f;
		[SerializeField] private float m_angularDragBase 	= 0.300f;
		[SerializeField] private float m_angularDragFinal 	= 0.300f;
		[SerializeField] private float m_rotationMomentumScale	= 1000;
		[SerializeField] private float m_leanTowardsSlope 	= 0.05f;
		[SerializeField] private float m_gravity 			= -12f;
		[SerializeField] private float m_downhillForceScale = 0.1f;
		[SerializeField] private float m_inheritGroundPenetrationVelocity = 0.1f;
		[SerializeField] private float m_steerResponsiveness = 20f;
		[SerializeField] private float m_boostFactor 		= 2f;
		[SerializeField] private float m_boostInverseSpeedFactor = 0.75f;
		[SerializeField] private float m_jumpPower 			= 1f;
		#endregion

		#region Input & Animation
		[Header("Input & Animation")]
		[SerializeField] private AnimationCurve m_accelerationByTurn;
		[SerializeField] private AnimationCurve m_accelerationByTurnScaleBySpeed;
		#endregion

		#region Free fall & Crash

		/// <summary>
		/// The free fall angle is the pitch target while airborne. The fall time and fall height
		/// limits lead to LoseControl through CheckFreeFall.
		/// </summary>
		[Header("Free fall & Crash")]
		[SerializeField] private float m_freeFallAngle		= -10;
		[SerializeField] private float m_maxFreeFallTime 	= 2.5f;
		[SerializeField] private float m_maxFreeFallHeight 	= 20f;
		[SerializeField] private float m_maxSlopeAngle 		= 60f;
		/// <summary>
		/// Impact threshold for the crash that follows lost control; LoseControl overwrites the
		/// inspector value with 0.05 or 0.01.
		/// </summary>
		[SerializeField] private float m_lostControl2CrashImpact = 0.25f;
		/// <summary>
		/// Compared with 0.05 times the sum of recent velocity changes in CheckGroundImpact2Crash;
		/// above it, a landing becomes a FallImpact crash.
		/// </summary>
		[SerializeField] private float m_impact2Crash 		= 1.01f;
		/// <summary>
		/// Compared with Impact.force in OnHitObstacle; a larger force crashes at once.
		/// </summary>
		[SerializeField] private float m_obstacleImpact2Crash = 10f;
		/// <summary>
		/// Water crash thresholds: average immersion is compared with a value lerped from the slow
		/// value at standstill to the fast value at maximum speed.
		/// </summary>
		[SerializeField] private float m_waterImmersionCrashSlow = 0.6f;
		[SerializeField] private float m_waterImmersionCrashFast = 0.4f;
		#endregion

		#region Ragdoll
		[Header("Ragdoll")]
		[SerializeField] private float m_ragdollSpeedMultiplicator = 1.2f;
		#endregion

		#region Suspension
		[Header("Suspension")]
		[SerializeField] private bool m_frontSuspension = true;
		[SerializeField] private bool m_rearSuspension = false;
		#endregion

		#region Analytics & Debug
		[Header("Analytics & Debug")]
		[SerializeField] private bool m_showColliderMesh = false;
		#endregion

		#endregion

		#region Private Parameter internally
		private Transform m_transform;
		private InputMethod m_input;
		private Collider[] m_collider;
		private Rigidbody m_rigidbody;
		/// <summary>
		/// Set from outside through the groundInfo setter; FixedUpdate and GetForceForWheel read
		/// its Drag and Grip without a null check, and OnRun only logs an error when it is missing.
		/// </summary>
		private GroundInfo m_currentGroundInfo;

		private IVehicleAnimation m_vehicleAnimation;
		private IStaminaProvider m_staminaProvider;
		private ImpactEffects m_impactEffect;
		private IGroundParticles m_groundParticles;

		private Transform m_ragdollTransform;
		private RagdollControll[] m_ragdollController;
		private Renderer[] m_disableWhenRagdollMode;

		//General
		private bool m_running = false;
		private bool m_falling = false;
		private bool m_cameraFollowing = true;
		
		private bool m_playerLostControl;
		private int m_playerID;
		private InputState m_playerInput;
		private float m_inputSteer;
		private float m_inputAccelerate;
		private float m_inputBrake;
		private float m_steerSlopeOffset;
		
		private AnimationCurve m_inputScaleSteer;
		private AnimationCurve m_inputScaleAcceleration;
		private AnimationCurve m_inputScaleBrake;
		
		private AnimationCurve m_slideDragForVelocity;

		private Locomotion3DCurves m_curveGenerator;

		private Vector3 m_position;
		private float m_headingRotation;
		private float m_pitchRotation;
		
		private Vector3 m_cameraPosition;

		/// <summary>
		/// Heading direction on the horizontal plane, rebuilt at the start of each FixedUpdate from
		/// the transform.
		/// </summary>
		private Vector2D m_forward;
		private Vector3 m_centerOfGravity;

		private Vector2D m_velocityXZ;
		private float m_velocityY;
		private float m_velocityXZMagnitude;
		private float m_velocityMagnitude;

		//Turn
		private float m_headingRotationSpeed;
		private float m_pitchRotationSpeed;
		private float m_invMaxSpeed;

		
		/// <summary>
		/// Velocity before this fixed step; used for the velocity change that drives crash
		/// detection and for the ragdoll velocity after a FallImpact.
		/// </summary>
		private Vector3 m_oldVelocity;
		private Vector2D m_forceSum;
		/// <summary>
		/// Torque and force accumulators filled by AddForceAtPoint, consumed by the velocity and
		/// heading integration, then zeroed in the same step.
		/// </summary>
		private float m_headingRotationMomentum;

		//Free fall and crash
		private float m_lostControl2CrashTimeout;
		private float m_freeFallLoseControlTimeout;
		private float m_freeFallStartHeight;
		private float m_cosMaxSlope;
		private float m_jumpTimeout;
		
		//Floor detection & contact
		private float m_steerAngleOffset;
		private RaycastHit m_hitCenter = new RaycastHit();
		private RaycastHit m_hitFront = new RaycastHit();
		private RaycastHit m_hitRear = new RaycastHit();
		
		/// <summary>
		/// Contact is 1 when the wheel sits on the surface and 0 at 0.5 units above it; it is only
		/// clamped from below, so a wheel pushed into the ground gives values above 1.
		/// </summary>
		private float m_wheelContactFront;
		private float m_wheelContactRear;
		
		private float m_wheelDistanceFront;
		private float m_wheelDistanceRear;
		
		/// <summary>
		/// Rolling averages created with Initialize(4, 0f): the two impact values get the per-step
		/// rise in wheel contact, the last one gets the per-step velocity change.
		/// </summary>
		private AverageFloat m_impactFront;
		private AverageFloat m_impactRear;
		private AverageFloat m_deltaVelocity;

		// suspension
		private Vector3 m_suspensionFrontDefault;
		/// <summary>
		/// Front suspension offset used when the suspension ray hits nothing, i.e. fully extended
		/// to the ray length minus the wheel radius.
		/// </summary>
		private Vector3 m_suspensionFrontNoHit;
		private float m_suspensionFrontMaxRaycastDist;
		private float m_invSuspensionFrontDefaultDist;
		private Quaternion m_suspensionRearDefault;
		
		//Analytics		
		private bool m_lastShowColliderMesh = false;
		
		/// <summary>
		/// Recorded by LoseControl or by Crash; a crash with reason LostControl keeps the position
		/// and reason stored when control was lost.
		/// </summary>
		private Vector3 m_crashPosition;
		private CrashReason m_lostControlReason;
		private CrashReason m_crashReason;

		private float m_statisticTravelDistance;
		private float m_statisticFallDistance;
		private float m_statisticLastFallDistance;
		private float m_statisticBoostTime;
		private float m_statisticNonBoostTime;

		private bool m_alternate;
		#endregion

		#region Public somewhat exposed interface
		public Vector3 CurrentPosition {
			get {
				return m_position;
			}
			set {
				m_transform.position = value;
				m_position = value;
			}
		}

		/// <summary>
		/// Once control is lost, the camera stops tracking and stays at the position stored by
		/// LoseControl.
		/// </summary>
		public Vector3 CameraPosition {
			get {
				return m_cameraFollowing ? m_position : m_cameraPosition;
			}
		}

		/// <summary>
		/// Shifts the bike without touching velocity, and informs the input method so its own
		/// positional state moves with the bike.
		/// </summary>
		public void OffsetPosition (Vector3 offset) {
			m_position += offset;
			m_transform.position = m_position;
			m_input.ApplyGlobalPositionOffset();
		}

		public Vector3 Forward {
			get {
				return m_transform.forward;
			}
		}

		public float CurrentSpeedMagnitude2D {
			get {
				return m_velocityXZMagnitude;
			}
		}

		public float CurrentSpeedMagnitude3D {
			get {
				return m_velocityMagnitude;
			}
		}

		public Vector2D CurrentSpeed2D {
			get {
				return m_velocityXZ;
			}
		}

		public float CurrentSpeedY {
			get {
				return m_velocityY;
			}
		}

		public float CurrentHeading {
			get {
				return m_headingRotation;
			}
		}

		public float CurrentRearSliding {
			get;
			private set;
		}
		public float CurrentFrontSliding {
			get;
			private set;
		}

		public float MaxSpeedMagnitude2D {
			get;
			private set;
		}

		public float InputSteer {
			get {
				return m_inputSteer;
			}
		}

		public float InputAccelerate {
			get {
				return m_inputAccelerate - m_inputBrake;
			}
		}

		/// <summary>
		/// Boost multiplies accelerate beyond 1, so this reads the part above 1; accelerate 1
		/// boosted by a factor of 2 gives 2, which gives 1 here.
		/// </summary>
		public float InputBoostValue {
			get {
				return Mathf.Clamp01(m_inputAccelerate - 1f);
			}
		}

		public string InputModeDescription {
			get {
				return m_input.ModeDescription;
			}
		}

		public GroundInfo groundInfo {
			set {
				m_currentGroundInfo = value;
			}
		}

		public float WheelContactFront {
			get {
				return m_wheelContactFront;
			}
		}

		public float WheelContactRear {
			get {
				return m_wheelContactRear;
			}
		}

		public float WheelDistFront {
			get {
				return m_wheelDistanceFront;
			}
		}

		public float WheelDistRear {
			get {
				return m_wheelDistanceRear;
			}
		}


		public float ImpactRear {
			get {
				return m_impactRear.Average;
			}
		}
		public float ImpactFront {
			get {
				return m_impactFront.Average;
			}
		}

		public GroundInfo GroundInfo {
			get {
				return m_currentGroundInfo;
			}
		}

		public bool PlayerControlled {
			get {
				return !m_playerLostControl;
			}
		}

		public bool IsCrashed {
			get;
			private set;
		}

		public CrashReason LastCrashReason {
			get {
				return m_crashReason;
			}
		}

		/// <summary>
		/// Raised by one wheel diameter above the stored crash point; with a radius of 0.5 this is
		/// 1 unit.
		/// </summary>
		public Vector3 LastCrashPosition {
			get {
				return m_crashPosition + Constants.Vector3Constant.up * (2f * m_wheelRadius);
			}
		}

		public int PlayerID {
			get {
				return m_playerID;
			}
		}
		#endregion

		public void SetDisableWhenRagdollMode (Renderer[] targets) {
			m_disableWhenRagdollMode = targets;
		}

		/// <summary>
		/// Must run before any other call: it caches transforms, components and curves, and the
		/// later Reset, FixedUpdate and Crash calls depend on them.
		/// </summary>
		public void Initialize (IStaminaProvider stamina, LocomotionParameter parameter, int playerID) {
			m_playerID = playerID;
			m_transform = transform;
			m_staminaProvider = stamina;

			m_curveGenerator = new Locomotion3DCurves(parameter);
			m_inputScaleSteer = m_curveGenerator.InputScaleSteer;
			m_inputScaleAcceleration = m_curveGenerator.InputScaleAcceleration;
			m_inputScaleBrake = m_curveGenerator.InputScaleBrake;
			m_slideDragForVelocity = m_curveGenerator.SlideDragBasedOnSpeed;
			MaxSpeedMagnitude2D = m_curveGenerator.MaxSpeed;
			// Inverse maximum speed, used to normalise speed for the water crash threshold.
			m_invMaxSpeed = 1f / MaxSpeedMagnitude2D;


			m_transform = transform;
			//Update collider cache
			m_collider = m_collisionRigidbody.GetComponentsInChildren<Collider>();
			m_rigidbody = m_collisionRigidbody.GetComponent<Rigidbody>();
			//Animation
			m_vehicleAnimation = GetComponent<IVehicleAnimation>();

			// Detaches the collision rigidbody from the bike hierarchy; FixedUpdate then drives it
			// with MovePosition and MoveRotation, and Unload destroys it separately.
			m_collisionRigidbody.parent = null;
				
			m_cosMaxSlope = Mathf.Cos (m_maxSlopeAngle * Mathf.Deg2Rad);
			m_suspensionFrontDefault = m_wheelSuspensionJointFront.localPosition;
			// The front suspension ray reaches the default joint length plus 1.1 wheel radii. With
			// length 0.6 and radius 0.5 this gives 1.15, and the no-hit offset lies 0.65 along the
			// default direction.
			m_suspensionFrontMaxRaycastDist = m_suspensionFrontDefault.magnitude + m_wheelRadius*1.1f;
			m_invSuspensionFrontDefaultDist = 1.0f/m_suspensionFrontDefault.magnitude;
			m_suspensionFrontNoHit = m_suspensionFrontDefault * (m_suspensionFrontMaxRaycastDist-m_wheelRadius) * m_invSuspensionFrontDefaultDist;
			m_suspensionRearDefault = m_wheelSuspensionJointRear.localRotation;

			m_impactFront = new AverageFloat();
			m_impactRear = new AverageFloat();
			m_impactFront.Initialize(4, 0f);
			m_impactRear.Initialize(4, 0f);

			m_deltaVelocity = new AverageFloat();
			m_deltaVelocity.Initialize(4, 0f);

			m_running = false;
			m_cameraFollowing = true;
			
			// Unload removes these listeners again, as well as the GameRun listener added in
			// PrepareToRun.
			EventManager.AddListener(EventCollection.GamePlay, OnPlay);
			EventManager.AddListener(EventCollection.GamePause, OnPause);
			EventManager.AddListener(EventCollection.InputControllerFound, UpdateInput);
			EventManager.AddListener(EventCollection.RunFinishEvent, OnFinish);
			EventManager.AddListener(EventCollection.DebugEventCrashTest, OnDemoCrash);

			m_impactEffect = new ImpactEffects(this, m_playerID);
			// Ground particles are parented to the bike transform and fed each fixed step with the
			// rear contact and speed.
			m_groundParticles = Instantiate(Resources.Load<GameObject>(ResourceCollection.FX.GroundParticles), m_transform).GetComponent<IGroundParticles>();
		}

		public void PrepareToRun ()
		{
			UpdateInput();
			//(Re)activate collider group of the locomotion
			for (int i=0; i<m_collider.Length; ++i) {
				m_collider[i].enabled = true;
			}

			// Undoes what Crash did: colliders are enabled again and the full rigidbody freeze is
			// cleared.
			m_rigidbody.constraints = RigidbodyConstraints.None;
			//Reset all values (while using no lerp/damping whatsoever
			Reset();
			m_staminaProvider.Reset();
			m_playerInput = InputState.Brake;
			// The bike starts in Brake input, OnPlay is scheduled on the game timer, and user
			// input only begins when GameRun fires OnRun.
			GameTime.CallDelayed(OnPlay, 1);

			// Removing before adding keeps repeated calls from registering OnRun twice; OnRun
			// removes itself after the first event.
			EventManager.RemoveListener(EventCollection.GameRun, OnRun);
			EventManager.AddListener(EventCollection.GameRun, OnRun);
		}

		public void ContinuedRun () {
			ResetStatisticValues();
		}

		/// <summary>
		/// Clears all motion and crash state straight to the transform pose with no damping. It
		/// also hides the ragdoll, re-enables the renderers and puts the suspension back in its
		/// default pose.
		/// </summary>
		public void Reset ()
		{
			m_running = false;
			m_position = m_transform.position;
			
			m_velocityXZ = new Vector2D (0f, 0f);
			m_headingRotation = m_transform.rotation.eulerAngles.y;
			m_pitchRotation = 0f;
			m_velocityY = 0f;
			m_velocityXZMagnitude = 0f;


			m_headingRotationSpeed = 0f;
			m_pitchRotationSpeed = 0f;


			// Contact starts at 1 so the first fixed step pushes no rise in contact into the
			// impact averages, which would look like a landing.
			m_wheelContactFront = 1f;
			m_wheelContactRear = 1f;

			m_wheelDistanceFront = 0f;
			m_wheelDistanceRear = 0f;

			m_impactFront.Clear(0f);
			m_impactRear.Clear(0f);
			m_deltaVelocity.Clear(0f);

			ResetAndHideRagdoll();
			m_rigidbody.velocity = Constants.Vector3Constant.zero;
			m_rigidbody.angularVelocity = Constants.Vector3Constant.zero;

			m_collisionRigidbody.position = m_transform.position;
			m_collisionRigidbody.rotation = m_transform.rotation;

			m_playerLostControl = false;
			m_falling = false;
			IsCrashed = false;
			m_cameraFollowing = true;
			
			m_crashReason = CrashReason.NoCrash;
			m_crashPosition = Constants.Vector3Constant.zero;
			
			
			m_wheelSuspensionJointRear.localRotation = m_suspensionRearDefault;
			m_wheelSuspensionJointFront.localPosition = m_suspensionFrontDefault;

			m_vehicleAnimation.Reset();
			ResetStatisticValues();
		}

		private void ResetStatisticValues () {
			m_statisticTravelDistance = 0f;
			m_statisticFallDistance = 0f;
			m_statisticBoostTime = 0f;
			m_statisticNonBoostTime = 0f;
		}

		public void Unload () {
			EventManager.RemoveListener(EventCollection.GamePlay, OnPlay);
			EventManager.RemoveListener(EventCollection.GamePause, OnPause);
			EventManager.RemoveListener(EventCollection.InputControllerFound, UpdateInput);
			EventManager.RemoveListener(EventCollection.RunFinishEvent, OnFinish);
			EventManager.RemoveListener(EventCollection.DebugEventCrashTest, OnDemoCrash);
			EventManager.RemoveListener(EventCollection.GameRun, OnRun);

			if (m_ragdollTransform != null) {
				Destroy(m_ragdollTransform.gameObject);
			}
			Destroy(m_collisionRigidbody.gameObject);
			Destroy(gameObject);
		}

		public float TravelDistance {
			get {
				return m_statisticTravelDistance;
			}
		}

		public float FallDistance {
			get {
				return m_statisticFallDistance;
			}
		}

		/// <summary>
		/// Share of boost time among the time spent accelerating; 0 before any boost time so there
		/// is no division by zero.
		/// </summary>
		public float BoostPercentage {
			get {
				return m_statisticBoostTime > 0f ? m_statisticBoostTime/(m_statisticBoostTime+m_statisticNonBoostTime) : 0f;
			}
		}

		#region Input & Events

		/// <summary>
		/// Called again when an input controller is found, so both the locomotion and the impact
		/// effects switch to the new input method.
		/// </summary>
		private void UpdateInput () {
			m_input = InputManager.GetInput(m_playerID);
			m_impactEffect.Input = m_input;
		}

		/// <summary>
		/// Stops all integration, because Update, LateUpdate and FixedUpdate return early while not
		/// running, and zeroes the physics velocities.
		/// </summary>
		private void OnPause () {
			m_running = false;
			m_vehicleAnimation.Pause();
			m_rigidbody.velocity = Constants.Vector3Constant.zero;
			m_rigidbody.angularVelocity = Constants.Vector3Constant.zero;
		}

		private void OnPlay () {
			m_running = true;
			m_vehicleAnimation.Play();
		}

		/// <summary>
		/// One-shot: hands control to the user at the start of a run and removes itself.
		/// </summary>
		private void OnRun () {
			EventManager.RemoveListener(EventCollection.GameRun, OnRun);
			m_playerInput = InputState.User;
			if (m_currentGroundInfo == null) {
				Console.LogError("Running without groundInfo applied! This should have been done by TrackRegionChecker and it's collider...");
			}
		}

		public void OnFinish () {
			m_playerInput = InputState.Brake;
		}

		private void OnDemoCrash () {
			if (!IsCrashed) {
				Crash(CrashReason.ExternalTrigger);
			}
		}

		public void OnLoseControl () {
			LoseControl(CrashReason.ExternalTrigger);
		}

		/// <summary>
		/// Forces above 1 trigger an effect: force 3 gives strength 0.08 and duration 0.075.
		/// </summary>
		public void OnHitObstacle (Impact impact) {
			if (impact.force > 1f) {
				m_impactEffect.Impact((impact.force-1f)*0.04f, Mathf.Min(0.25f, impact.force*0.025f));
			}
			// Below the crash threshold, only the direction of travel is taken from the rigidbody
			// after the collision, and speed can only drop. Rigidbody speed 3 against 5 gives a
			// ratio of 0.6 and speed 3, while rigidbody speed 8 is capped at ratio 1 and keeps 5.
			if (!IsCrashed && impact.force > m_obstacleImpact2Crash) {
				Crash(CrashReason.ObstacleHit);
			}
			else {
				Vector2D velocityXZRigidbody2D = m_rigidbody.velocity;
				float rigidbodyMagnitudeXZ = velocityXZRigidbody2D.magnitude;
				if (rigidbodyMagnitudeXZ > 0.001f) {
					m_velocityXZ = velocityXZRigidbody2D.normalized * Mathf.Min(rigidbodyMagnitudeXZ/m_velocityXZMagnitude, 1f) * m_velocityXZMagnitude;
				}
			}
		}
		#endregion

		/// <summary>
		/// Turns the current input state into m_inputSteer, m_inputAccelerate and m_inputBrake for
		/// the next FixedUpdate, and steps the ragdoll while crashed.
		/// </summary>
		private void Update ()
		{
			if (!m_running) return;

			// Brake gives accelerate -1, which becomes brake 1 below. Random, set by LoseControl,
			// wobbles the steering with a cosine of the game time, and None, set by Crash, leaves
			// the bike uncontrolled.
			switch (m_playerInput) {
				case InputState.None:
					m_inputSteer = 0f;
					m_inputAccelerate = 0f;
					break;
				case InputState.Brake:
					m_inputSteer = 0f;
					m_inputAccelerate = -1f;
					break;
				case InputState.Random:
					m_inputSteer = Mathf.Cos(GameTime.time*5f)*0.5f;
					m_inputSteer += m_steerSlopeOffset;
					m_inputAccelerate = 0f;
					break;
				case InputState.User:
					m_input.GetInput(out m_inputSteer, out m_inputAccelerate);
					m_inputSteer += m_steerSlopeOffset;

					//Player boost
					if (m_inputAccelerate > 0.1f && !m_falling) {
						// Boost and stamina only apply while accelerating above 0.1 on the ground.
						// Without stamina, acceleration drops to 0, and an active boost multiplies
						// it by the boost factor.
						if (m_input.BoostActive) {
							m_staminaProvider.RequestBoost();
						}
						if (!m_staminaProvider.RequestStamina) {
							m_inputAccelerate = 0f;
						}
						else if (m_staminaProvider.IsBoostActive) {
							m_inputAccelerate *= m_boostFactor;
						}

						if (m_staminaProvider.IsBoostActive) {
							m_statisticBoostTime += GameTime.deltaTime;
						}
						else {
							m_statisticNonBoostTime += GameTime.deltaTime;
						}
					}
					//slope
					if (!m_input.IsUserActive) {
						// With no user activity, a light brake is applied that fades with speed
						// and pitch. At speed 1 and pitch 10, slowDown is 0.5 and slide is 0.88,
						// so accelerate is -0.066; from speed √2 upward it is 0.
						float slowDown = Mathf.Max(0f, 1f-0.5f*m_velocityMagnitude*m_velocityMagnitude);
						float slide = Mathf.Max(0f, 1f - m_pitchRotation*m_pitchRotation*m_pitchRotation*m_pitchRotation*1.2e-5f);
						m_inputAccelerate = -0.3f*slowDown*slowDown*slide;
					}
					m_staminaProvider.OnUpdate(GameTime.deltaTime);
					AnalyticsReporter.SendPlayerPosition(m_position, m_headingRotation, m_velocityMagnitude, m_staminaProvider.IsBoostActive);
					break;
			};

			m_vehicleAnimation.UpdateAnimation();

			// Negative acceleration is moved to the brake input, so m_inputAccelerate and
			// m_inputBrake are never both positive.
			if (m_inputAccelerate < 0f) {
				m_inputBrake = -m_inputAccelerate;
				m_inputAccelerate = 0f;
			}
			else {
				m_inputBrake = 0f;
			}

			if (IsCrashed) {
				for (int i=0, max=m_ragdollController.Length; i<max; ++i) {
					m_ragdollController[i].OnUpdate(GameTime.deltaTime);
				}
			}
		}

		private void LateUpdate () {
			if (!m_running) return;
			HandleSuspensionAnimation();
		}

		/// <summary>Calculate and update vehicle movement</summary>
		private void FixedUpdate () {
			// While crashed the bike is no longer moved; speeds, sliding and impacts are reported
			// as zero.
			if (!m_running) return;
			if (IsCrashed) {
				CurrentRearSliding = 0f;
				CurrentFrontSliding = 0f;
				m_impactFront.Clear(0f);
				m_impactRear.Clear(0f);
				m_velocityMagnitude = 0f;
				m_velocityXZMagnitude = 0f;
				return;
			}
			
			UpdateCenterOfGravity ();

			m_oldVelocity.x = m_velocityXZ.x;
			m_oldVelocity.y = m_velocityY;
			m_oldVelocity.z = m_velocityXZ.z;

			float dT = GameTime.fixedDeltaTime;
			m_forward = new Vector2D(m_transform.forward).normalized;

			// Smooth steer
			m_steerAngleOffset = Math.Damp(m_steerAngleOffset, m_inputSteer*-m_inputScaleSteer.Evaluate(m_velocityXZMagnitude), m_steerResponsiveness, dT);
			// A dead zone around zero steering offset keeps the front wheel direction from
			// drifting due to tiny damped remainders.
			if (m_steerAngleOffset > -0.1 && m_steerAngleOffset < 0.1) {
				m_steerAngleOffset = 0f;
			}
			// Only the front wheel rolls along the steered direction; the rear wheel and the
			// heading use the unsteered forward.
			Vector2D forwardWithOffset = Math.Vector2Rotate(m_forward, m_steerAngleOffset);

			float wheelContactFrontOld = m_wheelContactFront;
			float wheelContactRearOld = m_wheelContactRear;
			// Contact from the last step is kept so the rise in contact on landing can be pushed
			// into the impact averages.
			m_wheelContactFront = 0f; m_wheelContactRear = 0f;

			//We need to be able to optimize raycast-test either 1. hitting the colliders 2. not hitting collider and therefor scaleable
			Vector3 raycastPositionFront = m_wheelCenterTransformFront.position;
			// Each ray starts one unit above the wheel center. Subtracting 1 and the radius,
			// divided by the sine of the angle between normal and roll direction, leaves the gap
			// below the tyre. On flat ground with radius 0.5, a hit at 1.5 gives distance 0 and
			// contact 1.
			Vector3 raycastPositionRear = m_wheelCenterTransformRear.position;

			if (Physics.Raycast (raycastPositionFront + Constants.Vector3Constant.up, Constants.Vector3Constant.down, out m_hitFront, MAX_RAYCAST_DIST, m_groundLayerMask)) {
				float dot = Vector2D.Dot(m_hitFront.normal, forwardWithOffset);//cos alpha
				// Clamping the dot product to [-0.7, 0.2] keeps the sine between about 0.71 and 1,
				// so the radius correction stays at most about 1.4 radii.
				dot = Mathf.Clamp(dot, -0.7f, 0.2f);
				float sineDot = Mathf.Sin(Mathf.Acos(dot));		//sin alpha
				m_wheelDistanceFront = m_hitFront.distance - m_wheelRadius/sineDot - 1f;
				m_wheelContactFront = Mathf.Max(0f, 1f-m_wheelDistanceFront*INV_WHEEL_CONTACT_DISTANCE);

				float wheelDistanceFrontNorm = m_wheelDistanceFront/m_wheelRadius;

				// A front wheel more than 1.2 radii below the surface counts as hitting an
				// obstacle. A normalised distance of -2 gives force 1.6, and the pitch speed is
				// kicked by ten times the horizontal speed.
				if (wheelDistanceFrontNorm < -1.2f) {
					Impact impact = new Impact(raycastPositionFront, m_velocityXZ, -wheelDistanceFrontNorm*0.8f);
					m_pitchRotationSpeed += m_velocityXZMagnitude*10;
					OnHitObstacle(impact);
				}
			}

			if (Physics.Raycast (raycastPositionRear +  Constants.Vector3Constant.up, Constants.Vector3Constant.down, out m_hitRear, MAX_RAYCAST_DIST, m_groundLayerMask)) {
				float dot = Vector2D.Dot(m_hitRear.normal, m_forward);
				dot = Mathf.Clamp(dot, -0.7f, 0.2f);
				float sineDot = Mathf.Sin(Mathf.Acos(dot));
				m_wheelDistanceRear = m_hitRear.distance - m_wheelRadius/sineDot- 1f;
				m_wheelContactRear = Mathf.Max(0f, 1f-m_wheelDistanceRear*INV_WHEEL_CONTACT_DISTANCE);
			}

			// Front impact is the rise in contact. Rear impact is also limited by the downward
			// vertical speed, so a rear wheel landing without falling speed registers nothing.
			m_impactFront.Push(Mathf.Max(0f, m_wheelContactFront-wheelContactFrontOld));
			m_impactRear.Push(Mathf.Max(0f, Mathf.Min(-m_velocityY, m_wheelContactRear-wheelContactRearOld)));
			m_groundParticles.Emit(m_currentGroundInfo, m_hitRear.point, m_transform.rotation, m_wheelContactRear, m_velocityXZMagnitude, m_velocityXZ, m_impactRear.Average);
			
			// The front wheel gets no drive. Its normal bias comes from the turn curves, where
			// speed only counts while not braking, and it takes half the brake. The rear wheel
			// takes drive and 0.8 of the brake.
			float accelerationValue = m_accelerationByTurn.Evaluate(Mathf.Abs(m_inputSteer)) * m_accelerationByTurnScaleBySpeed.Evaluate((m_inputAccelerate < 0f ? 0f : m_velocityXZMagnitude));
			// During boost, the acceleration curve is sampled at a reduced speed, so the curve's
			// fall-off with speed sets in later.
			float accelerate = m_inputScaleAcceleration.Evaluate(m_velocityXZMagnitude*(m_staminaProvider.IsBoostActive ? m_boostInverseSpeedFactor : 1f)) * m_inputAccelerate;
			float brake = m_inputScaleBrake.Evaluate(m_velocityXZMagnitude) * m_inputBrake;


			Vector2D forceFront = (1f+m_forceBalance)*GetForceForWheel (forwardWithOffset, m_hitFront.normal, raycastPositionFront, 0f, brake*0.5f, accelerationValue);
			Vector2D forceRear = (1f-m_forceBalance)*GetForceForWheel (m_forward, m_hitRear.normal, raycastPositionRear, accelerate, brake*0.8f, 0f);

			AddForceAtPoint (raycastPositionFront, forceFront, m_wheelContactFront);
			AddForceAtPoint (raycastPositionRear, forceRear, m_wheelContactRear);

			//Water
			float waterImmersionFront;
			// Air drag here feeds the heading rotation damping. A fully submerged front wheel
			// scales it down to 0.05 of its value, and water drag adds up to twice m_maxWaterDrag.
			float waterImmersionRear;
			float airDrag = 0.32f;
			float waterDrag = 0f;
			if (CheckWaterInteraction(raycastPositionFront, raycastPositionRear, out waterImmersionFront, out waterImmersionRear)) {
				airDrag *= ((1f-waterImmersionFront)*0.95f+0.05f);
				waterDrag = (waterImmersionFront+waterImmersionRear)*m_maxWaterDrag;
			}

			m_headingRotationSpeed = - Math.Damp(m_headingRotationSpeed, airDrag, dT) + m_headingRotationMomentum * dT * m_rotationMomentumScale;
			//Drag by wheel contact and drag for terrain
			float contact = (m_wheelContactFront+m_wheelContactRear)*0.5f;
			// Ground drag only counts in proportion to the mean wheel contact. The damping factor
			// is capped at 0.999 so some drag always applies.
			float drag = m_velocityDrag * (waterDrag + m_airDrag + m_currentGroundInfo.Drag*contact);
			float lockdownDrag = Mathf.Min(1f-drag, 0.999f);
			m_velocityXZ = Math.Damp (m_velocityXZ, lockdownDrag, dT) + m_forceSum * dT;
			m_velocityXZMagnitude = m_velocityXZ.magnitude;

			// When steering is small and the bike rolls forward, velocity is turned toward the
			// heading so the bike does not keep sliding sideways.
			if (Mathf.Abs(m_steerAngleOffset) < 5f && m_velocityXZMagnitude > 0.1f && Vector2D.Dot(m_velocityXZ, m_forward) > 0.1) {
				m_velocityXZ.RotateTowards(m_forward, Time.deltaTime*2f);
			}

			m_forceSum = Constants.Vector2Constant.zero;
			m_headingRotationMomentum = 0f;
			//Update positions
			Vector3 offset = new Vector3(m_velocityXZ.x * dT, 0f, m_velocityXZ.z * dT);

			// The front and rear ray origins are moved by the same offset so the ground-following
			// step below uses the new wheel positions.
			m_position = m_position + offset;
			raycastPositionFront = raycastPositionFront + offset;
			raycastPositionRear = raycastPositionRear + offset;
			m_headingRotation = m_headingRotation + m_headingRotationSpeed*dT;


			float forwardSpeed = Vector2D.Dot(m_velocityXZ, m_forward);
			if (!IsCrashed && forwardSpeed < -0.1f) {
				m_headingRotationSpeed +=  Mathf.Sin(GameTime.timerTime*2f*forwardSpeed)*300f*forwardSpeed;
				// The backward speed limit shrinks with pitch: at pitch 0 it is -5, at pitch 50 it
				// is -2.5, and from about 70.7 it is 0. At pitch 0, -6 loses control and -11
				// crashes.
				float maxBackwardSpeed = MAX_BACKWARD_SPEED * Mathf.Max(0f, 1f-m_pitchRotation*m_pitchRotation*0.0002f);
				if (forwardSpeed < maxBackwardSpeed) {
					if (!m_playerLostControl) { 
						LoseControl(CrashReason.BackwardMovement);
					}
					if (forwardSpeed < maxBackwardSpeed*2f) {
						Crash(CrashReason.BackwardMovement);
					}
				}
			}

			//here we earned the position of the player. We can ignore any protective calculations from here on and adjust velocities as needed by ground-laws
			bool slopeChange = false;
			// Ground following happens at the bike origin. No hit within the ray length crashes as
			// out of bounds.
			if (Physics.Raycast (m_position + Constants.Vector3Constant.up, Constants.Vector3Constant.down, out m_hitCenter, MAX_RAYCAST_DIST, m_groundLayerMask)) {
				float newY = m_hitCenter.point.y;
				float oldY = m_position.y;
				// The ground above the mean of the two wheel centers means the frame has touched
				// down between the wheels, which crashes as BottomOut.
				float wheelCenterY = (raycastPositionFront.y + raycastPositionRear.y) * 0.5f - m_wheelRadius;

				if (!IsCrashed && newY > wheelCenterY + m_wheelRadius) {
					Crash(CrashReason.BottomOut);
				}

				//Accelerate by gravity
				float gravity = dT * m_gravity;
				// Gravity is scaled down by the mean water immersion; both wheels fully submerged
				// cancel it.
				if (waterImmersionRear > 0f || waterImmersionFront > 0f) {
					gravity *= (1f-(waterImmersionFront+waterImmersionRear)*0.5f);
				}

				m_velocityY += gravity;

				// The bike only falls freely while the ground is at or below it; otherwise it is
				// snapped onto the surface below.
				if (newY <= m_position.y) {
					m_position.y += m_velocityY * dT;
				}

				float oldVelocityY = m_velocityY;
				if (newY > m_position.y) {
					// Landing on a rising surface turns the horizontal velocity into the slope
					// plane, and its vertical part becomes the minimum upward speed.
					Vector3 slopeForward = Quaternion.FromToRotation (Vector3.up, m_hitCenter.normal) * new Vector3 (m_velocityXZ.x, 0f, m_velocityXZ.z);
					float yOffset = slopeForward.y;

					if (m_velocityY < yOffset) {
						m_velocityY = yOffset;
					}

					m_position.y = newY + 0.001f;
					// Vertical speed is capped at horizontal speed, and horizontal speed is
					// reduced to pay for the gained vertical speed. Going from vertical speed 0 to
					// 3 at horizontal speed 10 gives a factor of about 0.954, so speed drops to
					// about 9.54.
					m_velocityY = Mathf.Min(m_velocityY, m_velocityXZMagnitude);
					float forwardInefficiency = Mathf.Sqrt(1f-(m_velocityY*m_velocityY-oldVelocityY*oldVelocityY)/(m_velocityXZMagnitude*m_velocityXZMagnitude+0.01f));
					forwardInefficiency = Mathf.Min(1f, forwardInefficiency);

					//loss of speed
					m_velocityXZ *= forwardInefficiency;
					m_velocityXZMagnitude *= forwardInefficiency;

					slopeChange = true;
				}
				
				// Positive pitch tilts the forward axis downward, given the Euler composition
				// below; being pushed up a slope while steeper than 60 loses control.
				if (!m_playerLostControl && slopeChange && m_pitchRotation > 60) {
					LoseControl(CrashReason.ExtremSlope);
				}
			}
			else if (!IsCrashed) {
				Crash(CrashReason.OutOfBounds);
			}

			// Average immersion 0.5 at half the maximum speed crashes, since the threshold goes
			// from 0.6 at standstill to 0.4 at maximum speed.
			if (!m_playerLostControl) {
				float waterImmersion = (waterImmersionFront+waterImmersionRear)*0.5f;
				float inverseSpeedNorm = m_velocityXZMagnitude*m_invMaxSpeed;
				if (waterImmersion > Mathf.Lerp(m_waterImmersionCrashSlow, m_waterImmersionCrashFast, inverseSpeedNorm)) {
					Crash(CrashReason.Water);
				}
			}

			//Sum acceleration
			float deltaVelocity = new Vector3(m_oldVelocity.x - m_velocityXZ.x, m_oldVelocity.y - m_velocityY, m_oldVelocity.z - m_velocityXZ.z).magnitude;
			// The sum of these four samples, times 0.05, is the impact that
			// CheckGroundImpact2Crash compares against the crash thresholds.
			m_deltaVelocity.Push(deltaVelocity);

			//Free falling points
			if (m_wheelDistanceFront < INV_WHEEL_CONTACT_DISTANCE || m_wheelDistanceRear < INV_WHEEL_CONTACT_DISTANCE) {

				//Suffix-slopes
				Vector3 wheelFrontRearDistance = m_hitRear.point - m_hitFront.point;
				// Pitch follows the line from the front hit to the rear hit, positive when the
				// rear point is higher.
				float xzDistance = Mathf.Sqrt(wheelFrontRearDistance.x*wheelFrontRearDistance.x + wheelFrontRearDistance.z*wheelFrontRearDistance.z);
				float inputAngle = Mathf.Atan2(wheelFrontRearDistance.y, xzDistance) * Mathf.Rad2Deg;
				// As the wheels leave the ground, the target pitch eases toward the free fall
				// angle. Distances of 1 and 1 give 0.25, and 2 and 2 reach the free fall angle
				// fully, since Lerp clamps its factor.
				float wheelDistanceSuffixSlopeEase = m_wheelDistanceFront*m_wheelDistanceRear*0.25f;
				inputAngle = Mathf.Lerp(inputAngle, m_freeFallAngle, wheelDistanceSuffixSlopeEase);

				// Up and down slope compare the current pitch with the target. A contact above
				// 0.999 counts as a wheel firmly on the ground.
				bool isUpSlope = m_pitchRotation > inputAngle;
				bool isDownSlope = m_pitchRotation < inputAngle;
				bool frontContact = m_wheelContactFront > 0.999f;
				bool rearContact = m_wheelContactRear > 0.999f;
				
				float pitchDiff = inputAngle - m_pitchRotation;
				float pitchOffset = 10;
				float pitchMultiplicator = 0.8f;
				// Arctan step around a pitch gap of 10: about 0.52 at a gap of 10, close to 0 for
				// large gaps and close to 1.04 for large negative gaps.
				float slopeSpeedDragBasedOnSteepness = (1.56f - Mathf.Atan((pitchDiff-pitchOffset) * pitchMultiplicator)) * 0.3325f;

				// Pitch speed aims to close a quarter of the gap per step, and pitch then
				// integrates that speed with angular damping.
				m_pitchRotationSpeed = Math.Damp(m_pitchRotationSpeed, pitchDiff * 0.25f / dT, 0.5f, dT);
				m_pitchRotation = Math.Damp (m_pitchRotation, m_pitchRotation + m_pitchRotationSpeed*dT, m_angularDragBase, dT);
				float sumLift = 0f;
				// Going up with only the front wheel down lifts the rear by its missing contact;
				// every other upslope case adds a fixed 0.4.
				if (isUpSlope) {
					if (frontContact && !rearContact) {
						sumLift += 1f-m_wheelContactRear; // lift the back wheel
					}
					else {
						sumLift += 0.4f;
					}
				}
				// Going down with only the rear wheel down lifts the front only when rear contact
				// exceeds 1, i.e. the rear wheel is pressed into the surface.
				if (isDownSlope && rearContact && !frontContact) {
					sumLift += (1f-m_wheelContactFront)*Mathf.Min(1f, slopeSpeedDragBasedOnSteepness*(m_wheelContactRear-1f)*50f); //multiplier is just to archive that abrubt change
				}

				// With dT 0.02 and lift 0.4, pitch moves 0.8 of the way to the target in one step.
				m_pitchRotation = Mathf.Lerp(m_pitchRotation, inputAngle, dT * sumLift*100f); //lift the front wheel
				
				// check if free falling!
				if (m_wheelContactFront < 0.25f && m_wheelContactRear < 0.25f) {
					// Both contacts below 0.25 count as airborne. Otherwise the landing impact is
					// checked before the falling flag is cleared, so the fall distance is added
					// once per landing.
					CheckFreeFall();
				}
				else {
					CheckGroundImpact2Crash();
					m_falling = false;
				}
			}
			else {//no wheel in distance = easing back
				//pitch update without suffix slope behaviour
				m_pitchRotation = Math.Damp(m_pitchRotation, m_freeFallAngle, Mathf.Abs(m_angularDragFinal * m_velocityY), dT);
				// With no ground within 2 units of either wheel, pitch damps toward the free fall
				// angle faster as vertical speed grows.
				CheckFreeFall();
			}

			Vector2D currentVelocityXZPerpendicular = new Vector2D (-m_forward.z, m_forward.x);
			// Lateral sliding is the sideways share of velocity, from 0 to 1. Brake adds to it in
			// proportion to speed, and it reaches full strength at a contact of 0.2.
			float currentLateralVelocity = Mathf.Abs(Vector2D.Dot (currentVelocityXZPerpendicular, m_velocityXZ))/(m_velocityXZMagnitude+0.01f);

			float slideBaseBrake = m_inputBrake * m_velocityXZMagnitude;

			CurrentFrontSliding = (slideBaseBrake*0.05f + currentLateralVelocity) * Mathf.Min(1f, m_wheelContactFront*5f);
			CurrentRearSliding = (slideBaseBrake*0.1f + currentLateralVelocity) * Mathf.Min(1f, m_wheelContactRear*5f);

			//Update transformation
			m_statisticTravelDistance += Vector3.Magnitude(m_transform.position-m_position);

			// The travel distance above is measured before the transform moves, from the old
			// transform position to the new position.
			m_transform.position = m_position;
			// Heading is applied about world Y first, then pitch about the local X axis, with no
			// roll.
			m_transform.rotation = Quaternion.Euler (0f, m_headingRotation, 0f) * Quaternion.Euler(m_pitchRotation, 0f, 0f);
			
			// The collision rigidbody follows the bike pose, with its up axis toward the head
			// joint. Its velocity is set so that collisions see the real movement.
			m_rigidbody.MovePosition(m_transform.position);
			m_rigidbody.MoveRotation(Quaternion.LookRotation(m_transform.forward, m_headJoint.position - m_transform.position));
			m_rigidbody.velocity = new Vector3(m_velocityXZ.x, m_velocityY, m_velocityXZ.z);;

			// The slope lean is computed after movement and feeds m_inputSteer in the next Update.
			UpdateSteerSlopeOffset(dT);
			

			m_velocityMagnitude = Mathf.Sqrt(m_velocityXZMagnitude*m_velocityXZMagnitude + m_velocityY*m_velocityY);
		}

		#region Free fall and crash check

		/// <summary>
		/// The first airborne call starts the fall timer and stores the start height; either limit
		/// then loses control once.
		/// </summary>
		private void CheckFreeFall () {
			if (m_playerLostControl) {
				return;
			}
			
			if (!m_falling) {
				m_freeFallLoseControlTimeout = GameTime.time + m_maxFreeFallTime;
				m_freeFallStartHeight = m_position.y;
				m_falling = true;
			}

			if (m_freeFallLoseControlTimeout < GameTime.time) {
				LoseControl(CrashReason.FallTime);
			}
			// Height lost is measured from where the fall started, so a fall that climbs first is
			// judged from its start point.
			float heightLost = m_freeFallStartHeight - m_position.y;
			if (heightLost > m_maxFreeFallHeight) {
				LoseControl(CrashReason.FallHeight);
			}
		}

		/// <summary>
		/// Runs on each grounded step. It drives landing effects, adds the fall distance and
		/// crashes on a hard landing or when the lost-control window runs out.
		/// </summary>
		private void CheckGroundImpact2Crash () {
			float frontImpact = m_impactFront.Average;
			float rearImpact = m_impactRear.Average;
			// The squared weighted impact only drives the visual effect. A front impact of 0.2
			// alone gives about 0.147, which is above the 0.05 effect threshold.
			float impactEffect = frontImpact*1.92f + rearImpact*1.76f;//safe bias for front
			impactEffect *= impactEffect;
			float impact = m_deltaVelocity.Sum * 0.05f;
			if (impactEffect > 0.05f) {
				m_impactEffect.Impact(0.15f+impactEffect*0.8f, Mathf.Min(0.3f,0.1f*(0.1f+impactEffect)));
			}
			if (m_falling) {
				m_statisticFallDistance += (m_freeFallStartHeight - m_position.y);
			}
			// A velocity change sum of 25 gives impact 1.25, which is above the default 1.01 and
			// crashes with FallImpact.
			if (!IsCrashed && impact > m_impact2Crash) {
				if (m_falling) {
					m_statisticLastFallDistance = (m_freeFallStartHeight - m_position.y);
				}
				Crash(CrashReason.FallImpact);
			}


			// After losing control, a small impact or the end of the timeout set in LoseControl
			// completes the crash.
			if (m_playerLostControl && !IsCrashed) {
				if (impact > m_lostControl2CrashImpact || GameTime.timerTime > m_lostControl2CrashTimeout) {
					if (m_falling) {
						m_statisticLastFallDistance = (m_freeFallStartHeight - m_position.y);
					}
					Crash(CrashReason.LostControl);
				}
			}
		}

		/// <summary>
		/// Also runs before the first crash, when no ragdoll exists yet; the renderers hidden by
		/// Crash are always enabled again.
		/// </summary>
		private void ResetAndHideRagdoll () {
			if (m_ragdollTransform != null) {
				m_ragdollTransform.gameObject.SetActive(false);
				for (int i=0, max=m_ragdollController.Length; i<max; ++i) {
					m_ragdollController[i].ResetToDefaultPose();
				}
			}

			for (int i=0, max=m_disableWhenRagdollMode.Length; i<max; ++i) {
				m_disableWhenRagdollMode[i].enabled = true;
			}
		}

		private void FollowRagDoll () {
			// Averages the positions of the first grandchildren of the ragdoll's first two
			// children and damps the bike toward that point.
			Vector3 position = 0.5f * (m_ragdollTransform.GetChild(0).GetChild(0).position + m_ragdollTransform.GetChild(1).GetChild(0).position);
			m_transform.position = Math.Damp(m_transform.position, position, 0.9f , GameTime.deltaTime);
			m_position = m_transform.position;
		}

		/// <summary>
		/// Lost control is not yet a crash: steering becomes the Random wobble and the camera
		/// freezes. CheckGroundImpact2Crash completes the crash later using the stored reason.
		/// </summary>
		private void LoseControl (CrashReason reason) {
			Console.LogDebug(ConsoleCategory.Gameplay, "Losing control because {0}.", reason);
			m_playerLostControl = true;
			m_playerInput = InputState.Random;

			// External triggers and extreme slopes crash after 0.5 or on an impact above 0.05;
			// every other reason allows 4 and needs only 0.01. The timeout is based on
			// GameTime.timerTime.
			if (reason == CrashReason.ExternalTrigger || reason == CrashReason.ExtremSlope) {
				m_lostControl2CrashTimeout = GameTime.timerTime + 0.5f;
				m_lostControl2CrashImpact = 0.05f;
			}
			else {
				m_lostControl2CrashTimeout = GameTime.timerTime + 4f;
				m_lostControl2CrashImpact = 0.01f;
			}

			m_crashPosition = m_transform.position;
			m_lostControlReason = reason;
			m_cameraFollowing = false;
			m_cameraPosition = m_position;
		}

		private void Crash (CrashReason reason) {
			switch (reason) {
				// For LostControl, the earlier reason and position from LoseControl are kept, so
				// the stored reason shows the cause rather than LostControl.
				case CrashReason.LostControl :
					m_crashReason = m_lostControlReason;
					break;
				case CrashReason.NoCrash :
					Console.LogError(ConsoleCategory.Gameplay, "Crashed without specifing a reason!");
					break;
				default :
					m_crashPosition = m_transform.position;
					m_crashReason = reason;
					break;
			}
			Console.LogDebug(ConsoleCategory.Gameplay, "Crash because {0}.", reason);

			m_playerLostControl = true;
			m_playerInput = InputState.None;

			// Fully freezing the collision rigidbody and disabling its colliders leaves the
			// ragdoll as the only physical body.
			m_rigidbody.constraints = RigidbodyConstraints.FreezeRotationY
										| RigidbodyConstraints.FreezeRotationX
										| RigidbodyConstraints.FreezeRotationZ
										| RigidbodyConstraints.FreezePositionX
										| RigidbodyConstraints.FreezePositionY
										| RigidbodyConstraints.FreezePositionZ;

			for (int i=0, max=m_collider.Length; i<max; ++i) {
				m_collider[i].enabled = false;
			}
			for (int i=0, max=m_disableWhenRagdollMode.Length; i<max; ++i) {
				m_disableWhenRagdollMode[i].enabled = false;
			}
			// The ragdoll is fetched from the player manager on the first crash only; its impact
			// components are wired to the impact effects once.
			if (m_ragdollTransform == null || m_ragdollController == null) {

				m_ragdollTransform = PlayerManager.GetPlayerByID(m_playerID).instance.ragDollTransform;
				m_ragdollTransform.gameObject.SetActive(true);
				m_ragdollController = m_ragdollTransform.GetComponentsInChildren<RagdollControll>();
				PhysicsImpact[] impacts = m_ragdollTransform.GetComponentsInChildren<PhysicsImpact>();
				for (int i=0, max=impacts.Length; i<max; ++i) {
					impacts[i].Initialize(m_impactEffect);
				}
			}
			m_ragdollTransform.gameObject.SetActive(true);
			m_ragdollTransform.transform.position = m_transform.position;
			m_ragdollTransform.transform.rotation = m_transform.rotation;
			// A FallImpact ragdoll takes the velocity from before this step, times the multiplier
			// squared (1.44 by default). Every other reason takes the current velocity times the
			// multiplier once.
			Vector3 velocity = m_oldVelocity * m_ragdollSpeedMultiplicator;
			if (m_crashReason == CrashReason.FallImpact) {
				velocity *= m_ragdollSpeedMultiplicator;
			}
			else {
				velocity = new Vector3(m_velocityXZ.x, m_velocityY, m_velocityXZ.z) * m_ragdollSpeedMultiplicator;
			}

			// Riders always grab the bars, except on a water crash, where they grab in 20 of 100
			// cases.
			bool grabBars = reason != CrashReason.Water || Random.Range(0, 100) < 20;

			for (int i=0, max=m_ragdollController.Length; i<max; ++i) {
				m_ragdollController[i].MatchSourceRigPose();
				m_ragdollController[i].ApplyVelocity(velocity, Constants.Vector3Constant.zero);
				if (grabBars) {
					m_ragdollController[i].Grab();
				}
			}

			// Collisions are turned off for every pair of ragdoll colliders where one sits
			// anywhere below the other in the hierarchy.
			Collider[] colliders = m_ragdollTransform.GetComponentsInChildren<Collider>();
			for (int i=0, max=colliders.Length; i<max; ++i) {
				for (int j=i+1; j<max; ++j) {
					if (colliders[i].transform.IsChildOf(colliders[j].transform) 
						|| colliders[j].transform.IsChildOf(colliders[i].transform)) {
						Physics.IgnoreCollision(colliders[i], colliders[j], true);
					}
				}
			}
			m_velocityXZ = Constants.Vector3Constant.zero;
			m_velocityXZMagnitude = 0f;
			m_velocityY = 0f;

			// IsCrashed is set only after the handover, so the guards in FixedUpdate and the
			// checks still see the running state during the handover.
			IsCrashed = true;
			EventManager.TriggerEvent(EventCollection.VehicleCrashed);
		}

		#endregion

		/// <summary>
		/// Places the center of gravity on the bike's forward axis at the configured shift.
		/// </summary>
		private void UpdateCenterOfGravity () {
			m_centerOfGravity = m_transform.TransformPoint(Constants.Vector3Constant.forward * m_centerOfGravityShift);
		}

		/// <summary>
		/// Sums three horizontal forces for one wheel: slide drag against lateral motion, a
		/// downhill pull from the ground normal, and drive or brake along the roll direction,
		/// scaled by ground grip.
		/// </summary>
		private Vector2D GetForceForWheel (Vector2D rollDirection, Vector3 normal, Vector3 center, float accelerateStrength, float brakeStrength, float normalBias) {
			// Capping the normal's Y below 1 keeps a tiny horizontal part even on flat ground.
			normal.y = Mathf.Min(0.99999f, normal.y);
			Vector2D normalZ = normal;
			float normalMagnitudeXZ = normalZ.magnitude;
			
			//No direction and size for forward-drag! the more inside the the more weight, the more offset, the more straight the less it is
			Vector2D currentVelocityXZPerpendicular = new Vector2D (-rollDirection.z, rollDirection.x);
			// Lateral speed is measured against the wheel's own roll direction. The drag grows
			// with the slide curve and the ground drag plus 0.5.
			float currentLateralVelocity = -(currentVelocityXZPerpendicular.x * m_velocityXZ.x + currentVelocityXZPerpendicular.z * m_velocityXZ.z);
			float slideDrag = m_slideDragForVelocity.Evaluate(Mathf.Abs(currentLateralVelocity));
			Vector2D slideDragForce = currentLateralVelocity*currentVelocityXZPerpendicular*slideDrag*(0.5f+m_currentGroundInfo.Drag);

			// The horizontal part of the normal along the roll direction gives the downhill pull;
			// the front wheel adds its turn-based bias here.
			float downhill = Vector2D.Dot (normalZ, rollDirection) + normalBias;
			
			Vector2D downhill2D = downhill*rollDirection;
			// Steep ground, with a horizontal normal part above 0.25, also pulls along the fall
			// line by the cube of the excess. Default gravity -12 makes the final scale positive.
			float angleGripStrength = Mathf.Max(0f, normalMagnitudeXZ-0.25f);
			Vector2D angleGrip = normalZ*angleGripStrength*angleGripStrength*angleGripStrength;
			Vector2D downHillForce = (downhill2D + angleGrip) * -m_gravity * m_downhillForceScale;

			//This prevents movement at certain y angle
			float normalAngle = Mathf.Asin(normal.y)/(0.25f*2f*Mathf.PI);//-1 to 1
			// Drive fades on steep ground: Y 1 gives 1, and a 30 degree slope (Y 0.866) gives
			// 0.667 raised to 2.8, about 0.32.
			normalAngle = Mathf.Pow(normalAngle, 2.8f);

			// Forward speed above 0.1 gives -1, so braking always opposes the direction of travel
			// along the roll axis.
			float accelerateForward = Mathf.Clamp(Vector2D.Dot(m_velocityXZ, rollDirection)*-10f, -1f, 1f);
			float accelerateDowhill = accelerateStrength * normalAngle;
			float brakeValue = brakeStrength * accelerateForward;
			Vector2D accelerateBrakeForce = rollDirection * m_currentGroundInfo.Grip * (accelerateDowhill + brakeValue);


			// Braking below speed 1.5 nearly removes the downhill pull and strengthens slide drag
			// tenfold, so the bike can come to rest.
			if (m_velocityXZMagnitude < 1.5f && brakeStrength > 0.1f) {
				downHillForce *= 0.1f;
				slideDragForce *= 10f;
			}
			return slideDragForce + downHillForce + accelerateBrakeForce;
		}

		/// <summary>
		/// Signed perpendicular distance from the point to the line through origin along the
		/// direction, as a 2D cross product divided by the direction length. Origin 0, direction
		/// (0, 1) and point (1, 0) give 1.
		/// </summary>
		private float DistanceToLine (Vector2D origin, Vector2D direction, float directionMagnitude, Vector2D point) {
			Vector2D n = direction;
			Vector2D w = origin - point;
			return (n.x * w.z - n.z * w.x) / directionMagnitude;
		}

		/// <summary>
		/// Each ray starts 2 above the wheel center and reaches the bottom of the wheel. Immersion
		/// is the depth above the wheel bottom over four radii: water at the wheel center gives
		/// 0.25, and with radius 0.5 full immersion needs a surface 1.5 above the center.
		/// </summary>
		private bool CheckWaterInteraction (Vector3 wheelCenterFront, Vector3 wheelCenterRear, out float frontImmersion, out float rearImmersion) {
			RaycastHit hitFore = new RaycastHit();
			RaycastHit hitRear = new RaycastHit();

			//Eigentlich nur kleine Sprünge hier, aber es wär besser dem aufzuteilen.
			float heightBias = 2f;
			Vector3 heightBiasVec = new Vector3(0f, heightBias, 0f);
			float raycastMagnitude = heightBias + m_wheelRadius;

			bool hasWaterInteraction = false;

			frontImmersion = 0f;
			rearImmersion = 0f;

			if (Physics.Raycast (wheelCenterFront + heightBiasVec, Constants.Vector3Constant.down, out hitFore, raycastMagnitude, m_waterLayerMask)) {
				frontImmersion = Mathf.Clamp01((raycastMagnitude-hitFore.distance)/(m_wheelRadius*4f));
				hasWaterInteraction = true;
			}

			if (Physics.Raycast (wheelCenterRear + heightBiasVec, Constants.Vector3Constant.down, out hitRear, raycastMagnitude, m_waterLayerMask)) {
				rearImmersion = Mathf.Clamp01((raycastMagnitude-hitRear.distance)/(m_wheelRadius*4f));
				hasWaterInteraction = true;
			}
			return hasWaterInteraction;
		}

		/// <summary>
		/// Each wheel adds its force and torque weighted by contact. Wheels without contact or with
		/// a near-zero force are skipped, which also avoids dividing by zero in DistanceToLine.
		/// </summary>
		private void AddForceAtPoint (Vector2D point, Vector2D force, float contact) {
			m_alternate = !m_alternate;

			if (contact < 1e-6f) {
				return;
			}
			float forceMagnitude = force.magnitude;
			if (forceMagnitude > -1e-6 && forceMagnitude < 1e-6) {
				return;
			}
			float distToCog = DistanceToLine (point, force, forceMagnitude, m_centerOfGravity);
			m_forceSum = m_forceSum + force*contact;
			// Torque is the distance from the center of gravity times force times contact; it
			// becomes heading speed through m_rotationMomentumScale.
			m_headingRotationMomentum = m_headingRotationMomentum + distToCog*forceMagnitude*contact;
		}

		/// <summary>
		/// The lean goes against the slope across the direction of travel. It is capped at 0.028 in
		/// one direction only and scaled by wheel contact, which at full contact on both wheels is
		/// 1.2.
		/// </summary>
		private void UpdateSteerSlopeOffset (float dT) {
			if (m_leanTowardsSlope < 0.001f) {
				return;
			}
			Vector2D slopeTan2D = new Vector2D(m_hitCenter.normal);//PERPENDICULAR should be quite enough!
			Vector2D slopeTan2DRot = new Vector2D (-m_velocityXZ.z, m_velocityXZ.x);
			float slopeInclination = Vector2D.Dot(slopeTan2D, slopeTan2DRot) * -m_leanTowardsSlope;//cos => -1..1
			slopeInclination = Mathf.Min(0.028f, slopeInclination*(m_wheelContactFront+m_wheelContactRear)*0.6f);
			m_steerSlopeOffset = Math.Damp (m_steerSlopeOffset, slopeInclination, 0.7f, dT);
		}

		/// <summary>
		/// Visual only: it moves the suspension joints and has no effect on the locomotion state.
		/// </summary>
		private void HandleSuspensionAnimation () {
			if (m_frontSuspension) {
				RaycastHit hitFront;
				if (Physics.Raycast(m_wheelSuspensionJointFront.parent.position, -m_wheelSuspensionJointFront.parent.right, out hitFront, m_suspensionFrontMaxRaycastDist, m_groundLayerMask)) {
					// The front joint slides along its default direction to the hit distance minus
					// the radius. With default length 0.6, radius 0.5 and a hit at 0.9, it sits at
					// 0.4.
					m_wheelSuspensionJointFront.localPosition = m_suspensionFrontDefault * ((hitFront.distance-m_wheelRadius)*m_invSuspensionFrontDefaultDist);
				}
				else {
					m_wheelSuspensionJointFront.localPosition = m_suspensionFrontNoHit;
				}
			}
			
			//Rear suspension
			if (m_rearSuspension) {
				RaycastHit hitRear;
				// The rear wheel only swings when the ground is closer than one radius. Distance
				// 0.25 with radius 0.5 rotates it by -20 degrees from the default.
				if (Physics.Raycast(m_wheelCenterTransformRear.position, -m_wheelCenterTransformRear.up, out hitRear, INV_WHEEL_CONTACT_DISTANCE, m_groundLayerMask)
					&& hitRear.distance < m_wheelRadius) {
					m_wheelSuspensionJointRear.localRotation = m_suspensionRearDefault;
					m_wheelSuspensionJointRear.Rotate(0f, 0f, -40f*(1f-(hitRear.distance/m_wheelRadius)));
				}
				else {
					m_wheelSuspensionJointRear.localRotation = m_suspensionRearDefault;
				}
			}
		}

		/// <summary>
		/// Works in edit mode too: it caches the transform if Initialize has not run and recomputes
		/// the center of gravity before drawing it.
		/// </summary>
		private void OnDrawGizmosSelected ()
		{
			if (m_transform == null) m_transform = transform;
			
			//Wheels
			DrawWheelGizmo (m_wheelCenterTransformFront.position, m_wheelContactFront);
			DrawWheelGizmo (m_wheelCenterTransformRear.position, m_wheelContactRear);
			
			//CoG
			Gizmos.color = Color.blue;
			UpdateCenterOfGravity ();
			Gizmos.DrawSphere (m_centerOfGravity, 0.05f);
			
			Gizmos.color = Color.green;
			Gizmos.DrawSphere (m_transform.position, 0.08f);
			
			Gizmos.color = Color.red;
			Gizmos.DrawSphere (m_hitCenter.point, 0.1f);
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere (m_hitFront.point, 0.08f);
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere (m_hitRear.point, 0.08f);
			
			Gizmos.color = Color.white;
		}
		
		private void DrawWheelGizmo (Vector3 center, float contact)
		{
			Gizmos.color = WHEEL_GIZMO_COLOR;
			Gizmos.DrawLine (center, center + Constants.Vector3Constant.down * m_wheelRadius);
			
			Gizmos.DrawWireSphere (center, m_wheelRadius*0.1f);
			// The contact circle is red at contact 1 and blue at 0.
			Gizmos.color = new Color (contact, 0f, 1f-contact);
			Gizmos.DrawWireSphere (center + Constants.Vector3Constant.down * m_wheelRadius, m_wheelRadius*0.75f);
		}


		/// <summary>
		/// User reads the input method; Brake is set before a run and after the finish; Random is
		/// set by LoseControl; None is set by Crash.
		/// </summary>
		private enum InputState {
			User, Brake, Random, None
		}
	}
}
