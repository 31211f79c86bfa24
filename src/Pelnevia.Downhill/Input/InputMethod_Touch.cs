/*
 * Turns on-screen touch controls into steering, acceleration, jump and boost for one player.
 * Constant and ConstantInverse steer from the drag field's horizontal offset and accelerate from
 * two hold buttons. The two drag modes steer toward the dragged screen direction, measured from
 * the touch start or from the player's screen position. GetInput runs the current mode's
 * calculation, smooths and clamps the result, and the saved mode also decides which buttons are
 * shown.
 */
using UnityEngine;
using System;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Downhill.Events;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.UI;
using Pelnevia.Framework.Helper;
using Pelnevia.Framework.Constants;

namespace Pelnevia.Downhill.Input
{
	/// <summary>
	/// This InputMethod processes 'spring'-similar/analog acceleration values.
	/// When steering with touch, make sure to use place the input area so its leftmost side is at the left end of the screen.
	/// </summary>
	public class InputMethod_Touch : InputMethod
	{
		public enum UIControlMode { Constant, ConstantInverse, DragTouchCentered, DragPlayerCentered }

		#pragma warning disable 169, 414, 649
		[SerializeField]
		private UIControlMode m_controlMode = UIControlMode.Constant;

		[SerializeField]
		private bool m_useBrakeButton = true;
		[SerializeField]
		private bool m_useAccelerateButton = true;

		[SerializeField]
		private float m_steerInputScale = 1f;

		[SerializeField]
		private InputUIDragField m_steerInputField;
		[SerializeField]
		private InputUIHoldButton m_accelerationButton;
		[SerializeField]
		private InputUIHoldButton m_decelerationButton;

		[SerializeField]
		private AnimationCurve m_accelerationMapping;

		[SerializeField]
		private float m_filterStrength = 1f;

		#pragma warning restore 169, 414, 649

		private float m_filteredSteer;
		private float m_filteredAcceleration;

		private bool m_boostActive;

		private Transform m_playerTransform;
		private InputUIPushButton m_jumpButton;

		// Touch Visualization - should rather be moved to a UI manager!
		private UI.TouchVisualization m_touchVis;

		IVehicleMovement m_vehicleMovement;

		public override string ModeDescription
		{
			get
			{
				return "InputMethod_Touch";
			}
		}

		public bool AccelerateButton
		{
			get
			{
				return m_useAccelerateButton;
			}
			set
			{
				m_useAccelerateButton = value;
				UpdateGUIForCurrentControlMode();
			}
		}

		public bool BrakeButton
		{
			get
			{
				return m_useBrakeButton;
			}
			set
			{
				m_useBrakeButton = value;
				UpdateGUIForCurrentControlMode();
			}
		}

		public override bool BoostActive
		{
			get
			{
				return m_boostActive;
			}
		}

		public UIControlMode InputMode
		{
			get
			{
				return m_controlMode;
			}
			set
			{
				m_controlMode = value;
				UpdateGUIForCurrentControlMode();
				// Store setting
				SaveManager.Settings.Current.inputUI_Mode = m_controlMode;
			}
		}

		protected override void OnInitialize(int playerID)
		{
			// Parented to the main canvas without keeping its world position and placed third
			// among the siblings, which sets its draw order among the canvas children.
			transform.SetParent(UIManager.MainCanvas.transform, false);
			transform.SetSiblingIndex(2);

			m_jumpButton = m_steerInputField.GetComponent<InputUIPushButton>();
			m_touchVis = GameObject.FindObjectOfType<UI.TouchVisualization>();

			m_filteredSteer = 0.0f;
			m_filteredAcceleration = 0.0f;

			// The saved mode goes into the field directly, bypassing InputMode so it is not saved
			// again, and then the buttons are shown or hidden to match.
			m_controlMode = SaveManager.Settings.Current.inputUI_Mode;
			UpdateGUIForCurrentControlMode();
		}

		protected override void OnActivePlayModeChange()
		{
			if (!IsInAnyMenu)
				m_vehicleMovement = m_player.instance.vehicleController as IVehicleMovement;

			m_boostActive = false;
		}

		protected override void OnGlobalPlayModeChange()
		{
			// Nothing to do yet.
		}

		public override void OnDestroy()
		{
			Destroy(gameObject);
		}

		public override bool IsUserActive
		{
			get
			{
				// Buttons switched off by their flags do not count as activity, even when a
				// constant mode shows them.
				return (m_steerInputField.isDragging || (m_useAccelerateButton && m_accelerationButton.GetDigitalPress()) || (m_useBrakeButton && m_decelerationButton.GetDigitalPress()));
			}
		}

		/// <summary>
		/// Each call advances the filters by Time.deltaTime, so calling it twice in one frame
		/// smooths twice; the clamp applies only to the returned values, not to the stored filtered
		/// ones.
		/// </summary>
		public override void GetInput(out float steering, out float acceleration)
		{
			switch (m_controlMode)
			{
				case UIControlMode.ConstantInverse:
				case UIControlMode.Constant:
					CalculateConstantMode();
					break;

				case UIControlMode.DragTouchCentered:
					Calculate2DDragInput(true);
					break;

				case UIControlMode.DragPlayerCentered:
					Calculate2DDragInput(false);
					break;
			}

			// Return calculated results
			steering = Mathf.Clamp(m_filteredSteer, -1f, 1f);
			acceleration = Mathf.Clamp(m_filteredAcceleration, -1f, 1f);

			if (m_touchVis != null)
				m_touchVis.UpdateVisualization(m_steerInputField.isDragging, m_steerInputField.GetCurrentPosition(), !(m_controlMode == UIControlMode.DragPlayerCentered), true
					, (m_controlMode == UIControlMode.DragTouchCentered || m_controlMode == UIControlMode.DragPlayerCentered));
		}

		public override void RegisterJumpEventReceiver(Action callback)
		{
			m_jumpButton.RegisterEventReceiver(callback, false, true);
		}

		protected override void OnUpdate()
		{
			m_boostActive = !IsInAnyMenu && UnityEngine.Input.GetMouseButton(1);

			if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
				EventManager.TriggerEvent(EventCollection.PauseMenu_TryLeave);

			if (UnityEngine.Input.GetKeyDown(KeyCode.Return) || UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter))
				EventManager.TriggerEvent(EventCollection.PauseMenu_Restart);

			// O toggles between the two drag modes; from either constant mode it goes to
			// DragPlayerCentered, and this choice is not saved.
			if (UnityEngine.Input.GetKeyDown(KeyCode.O))
			{
				if (m_controlMode == UIControlMode.DragPlayerCentered)
					m_controlMode = UIControlMode.DragTouchCentered;
				else
					m_controlMode = UIControlMode.DragPlayerCentered;
				UpdateGUIForCurrentControlMode();
			}
		}

		private void UpdateGUIForCurrentControlMode()
		{
			switch (m_controlMode)
			{
				// Constant modes always show both hold buttons, while the drag modes show each one
				// only if its flag is set.
				case UIControlMode.Constant:
				case UIControlMode.ConstantInverse:
					m_accelerationButton.gameObject.SetActive(true);
					m_decelerationButton.gameObject.SetActive(true);
					m_steerInputField.gameObject.SetActive(true);
					break;

				case UIControlMode.DragTouchCentered:
				case UIControlMode.DragPlayerCentered:
					m_accelerationButton.gameObject.SetActive(m_useAccelerateButton);
					m_decelerationButton.gameObject.SetActive(m_useBrakeButton);
					m_steerInputField.gameObject.SetActive(true);
					break;
			}
		}

		private void CalculateConstantMode()
		{
			// The steer target is the negated horizontal drag times m_steerInputScale, flipped
			// back in ConstantInverse. With filter strength 1 and a 0.016 s frame, each call
			// closes about 1.6% of the gap.
			m_filteredSteer = Mathf.Lerp(m_filteredSteer, (-m_steerInputField.GetCurrentDragX() * m_steerInputScale) * (m_controlMode == UIControlMode.ConstantInverse?-1.0f:1.0f), m_filterStrength * Time.deltaTime);

			float inputAcc = m_accelerationButton.GetAnalogPress();
			float inputDec = m_decelerationButton.GetAnalogPress();

			float combAcceleration = inputAcc - inputDec;
			// With no button held, this bias makes the target slightly forward, so only a real
			// brake press reaches the branch below.
			combAcceleration += 0.01f;
			if (combAcceleration <= 0)
			{
				// While braking, steering adds more braking: a full brake with steer 0.6 gives -1
				// + 0.01 - 0.18 = -1.17, which GetInput clamps to -1.
				combAcceleration -= m_filteredSteer * m_filteredSteer * 0.5f;
			}


			m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, combAcceleration, m_filterStrength * Time.deltaTime);
		}

		private void Calculate2DDragInput(bool touchCentered)
		{
			// Until the player transform exists, nothing is updated, so both filtered values hold
			// their previous state.
			if (m_playerTransform == null)
			{
				m_playerTransform = m_player.instance.playerTransform;
				if (m_playerTransform == null)
				{
					return;
				}
			}

			// Acceleration/Brake buttons
			float combAcceleration = 0f;
			if (m_useBrakeButton)
				combAcceleration -= m_decelerationButton.GetAnalogPress(); //normalized force vector
			if (m_useAccelerateButton)
				combAcceleration += m_accelerationButton.GetAnalogPress(); //normalized force vector
			
			// Steering - Drag input
			float steerValue = 0f;
			if (m_steerInputField.isDragging)
			{
				// The drag center is the touch start in DragTouchCentered and the player's
				// projected position in DragPlayerCentered, both in viewport units from 0 to 1
				// across the screen.
				Vector2 viewPortDragCenter = Vector3Constant.zero;
				if (touchCentered)
				{
					viewPortDragCenter = GetMainCamera().ScreenToViewportPoint(m_steerInputField.GetDragStartPosition());
				}
				else
				{
					viewPortDragCenter = GetMainCamera().WorldToViewportPoint(m_playerTransform.position);
				}

				Vector2 viewPortInputPos = GetMainCamera().ScreenToViewportPoint(m_steerInputField.GetCurrentPosition());

				Vector2 viewportSteerDirection = viewPortInputPos - viewPortDragCenter;

				Vector3 playerViewSpaceForward = GetMainCameraTransform().InverseTransformDirection(m_playerTransform.forward);

				// Both angles are measured clockwise from screen up: the player's forward from
				// camera-space (x, z) and the drag direction from viewport (x, y).
				float fwdAngle = Mathf.Atan2(playerViewSpaceForward.x, playerViewSpaceForward.z);
				float angle = Mathf.Atan2(viewportSteerDirection.x, viewportSteerDirection.y); // direction is rotated to view coords, therefore x,y are used (+PI/4),

				float angleDiff = Pelnevia.Framework.Helper.Math.AngleDifferenceRadian(fwdAngle, angle);

				steerValue = Angle2Steer(angleDiff);

				float accelerate = Input2Acceleration(viewportSteerDirection.magnitude, Mathf.Abs(angleDiff));

				// If controls are templated using touch buttons make sure leftover input from input stick is ignored
				if (!m_useAccelerateButton)
				{
					if (!m_useBrakeButton)
						combAcceleration += accelerate;
					else
						combAcceleration += Mathf.Max(0f,accelerate);
				}
			}

			// Apply filtering
			m_filteredSteer = Mathf.Lerp(m_filteredSteer, steerValue, m_filterStrength * Time.deltaTime);
			m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, combAcceleration, m_filterStrength * Time.deltaTime);
		}

		private const float RAD_90 = 1.5707964f; //PI/2;
		private const float RAD_170 = 2.9670599f; // 170*deg2rad

		/// <summary>
		/// Maps the angle difference to steer in -1..1. A difference of 0 gives 0, -90 degrees
		/// gives 1 and +90 gives -1. At -45 degrees the input is 0.5, s = 0.25, and (1 - 0.0625)² ≈
		/// 0.88.
		/// </summary>
		private float Angle2Steer(float angleDifferenceRad)
		{
			float input = -angleDifferenceRad * Mathf.Rad2Deg * (1f / 90f);
			float inputSign = Mathf.Sign(input);

			float s = input - inputSign; // = sin(x-1) : sin(x*PI - 0.5)
			s *= s; // sin²(x*PI - 0.5)

			// Past 90 degrees the extra squaring keeps steer near full: 135 degrees gives s =
			// 0.0625 and about 0.99, while 180 degrees still falls to 0.
			if (Mathf.Abs(angleDifferenceRad) > RAD_90)
				s *= s; // turn the input approximately 90 degrees backwards, if input is pointing backwards

			s = 1 - s * s; // mirror and offset sinus
			float inputCurve = s * s; // strengthen mirrored sinus

			return inputCurve * inputSign;
		}

		/// <summary>
		/// Within 90 degrees the mapped value is used as is, and from 90 to 170 degrees it blends
		/// linearly toward -1. At 130 degrees the factor is 0.5, so a mapped 1 becomes 0.5 - 0.5 =
		/// 0. From 170 degrees on the result is -1, the end point of that blend.
		/// </summary>
		public float Input2Acceleration(float inputDelta, float absAngleDifferenceRad)
		{
			float accelerate = m_accelerationMapping.Evaluate(inputDelta);

			if (absAngleDifferenceRad < RAD_90)
			{
				return accelerate;
			}
			else
			{
				if (absAngleDifferenceRad < RAD_170)
				{

					float backwardAccelerationFactor = 1f - (absAngleDifferenceRad - RAD_90) / (Mathf.Deg2Rad * 80f); // between 0 (180 deg) and 1 (90 deg)
					return (backwardAccelerationFactor * accelerate) + (backwardAccelerationFactor - 1f);
				}
				else
				{
					return -1f;
				}
			}
		}
	}
}
