/*
 * Reads one Rewired player's controllers and turns them into smoothed steering and acceleration, a
 * held boost flag, a jump callback and game events. Each OnUpdate first polls in CheckInput, which
 * either fires menu events or stores raw gameplay axes. When the game is running,
 * ProcessInputForRunningGame then filters those raw values into what GetInput returns.
 * OnActivePlayModeChange swaps the controller maps between menu and gameplay and picks one
 * joystick steering layout.
 */
using System;
using UnityEngine;
using Rewired;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.Events;
using Pelnevia.Downhill.UI;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Input
{
	public class InputMethod_Peripheral : InputMethod
	{
		#pragma warning disable 169, 414, 649

		/// <summary>
		/// Multiplied by the frame time to form the lerp factor: at 10 and a 0.016 s frame, each
		/// step closes 16% of the gap to the target.
		/// </summary>
		[SerializeField]
		private float m_filterStrength = 10f;

		private float m_filteredSteer;
		private float m_filteredAcceleration;

		private Transform m_playerTransform;
		private Vector2D m_playerForward2D = new Vector2D();
		private Vector2D m_inputDirection = new Vector2D();

		private float m_rawAccelerate;
		private float m_directSteer;
		private Action m_jumpEventReceiver;

		private Player m_rewiredPlayer;
		private bool m_modeChanged;

		private bool m_boostActive;

		private bool m_textInputMode;
		/// <summary>
		/// Counts rumble requests whose StopRumble call is still pending, so an earlier timer
		/// cannot cut short a later rumble.
		/// </summary>
		private int m_overlappingRumble;

		private bool m_hapticFeedbackEnabled = true;

		private ControllerSteerMode m_joystickSteerMode;
		public ControllerSteerMode SteerMode
		{
			get
			{
				return m_joystickSteerMode;
			}
			set
			{
				if (m_joystickSteerMode != value)
				{
					m_joystickSteerMode = value;
					OnActivePlayModeChange();
				}
			}
		}

		#pragma warning restore 169, 414, 649

		public override string ModeDescription
		{
			get
			{
				return "InputMethod_Peripheral";
			}
		}

		protected override void OnInitialize(int playerID)
		{
			m_playerForward2D = new Vector2D();
			m_inputDirection = new Vector2D();

			m_rewiredPlayer = ReInput.players.GetPlayer(playerID);
			SetHapticFeedbackActive(SaveManager.Settings.Current.input_haptic);
			// Assigned only after m_rewiredPlayer is set, because the setter remaps controllers;
			// if the saved mode equals the current field value, no remap happens here.
			SteerMode = SaveManager.Settings.Current.input_joystick_steerMode;

			EventManager.AddListener(EventCollection.Global_OnEnterTextMode, EnterTextMode);
			EventManager.AddListener(EventCollection.Global_OnExitTextMode, ExitTextMode);
		}

		public override void RegisterJumpEventReceiver(Action callback)
		{
			m_jumpEventReceiver = callback;
		}

		public override bool IsUserActive
		{
			get
			{
				// Squared values are compared against 0.01, so the user counts as active once the
				// accelerate axis or the stick's length exceeds 0.1.
				return (m_rawAccelerate * m_rawAccelerate) > 0.01f || (m_inputDirection.x * m_inputDirection.x + m_inputDirection.z * m_inputDirection.z) > 0.01f;
			}
		}

		protected override void OnActivePlayModeChange()
		{
			// Call order matters here. The first call sets the default-category maps of all
			// controllers, and the second then sets the keyboard's the opposite way. So in a menu
			// only non-keyboard default maps are on, and in gameplay only the keyboard's are. Of
			// the three joystick gameplay layouts, at most one is enabled, chosen by
			// m_joystickSteerMode.
			m_rewiredPlayer.controllers.maps.SetMapsEnabled(IsInAnyMenu, RewiredConsts.Category.DEFAULT); // Menu mappings
			m_rewiredPlayer.controllers.maps.SetMapsEnabled(!IsInAnyMenu, ControllerType.Keyboard, RewiredConsts.Category.DEFAULT);
			m_rewiredPlayer.controllers.maps.SetMapsEnabled(!IsInAnyMenu && m_joystickSteerMode == ControllerSteerMode.Absolute, ControllerType.Joystick, RewiredConsts.Category.GAMEPLAY, RewiredConsts.Layout.Joystick.STEERINGABSOLUTE);
			m_rewiredPlayer.controllers.maps.SetMapsEnabled(!IsInAnyMenu && m_joystickSteerMode == ControllerSteerMode.Relative, ControllerType.Joystick, RewiredConsts.Category.GAMEPLAY, RewiredConsts.Layout.Joystick.STEERINGRELATIVE);
			m_rewiredPlayer.controllers.maps.SetMapsEnabled(!IsInAnyMenu && m_joystickSteerMode == ControllerSteerMode.RelativeInverted, ControllerType.Joystick, RewiredConsts.Category.GAMEPLAY, RewiredConsts.Layout.Joystick.STEERINGRELATIVEINVERTED);

			m_boostActive = false;
			// Makes the next OnUpdate skip CheckInput once, so the previous raw values stay for
			// that frame; boost and text mode are reset along with it.
			m_modeChanged = true;
			m_textInputMode = false;
		}

		protected override void OnGlobalPlayModeChange()
		{
			if (IsInMainMenu)
				UnityEngine.Cursor.visible = true;
			else
				UnityEngine.Cursor.visible = false;
		}

		private void OnDisable()
		{
			EventManager.RemoveListener(EventCollection.Global_OnEnterTextMode, EnterTextMode);
			EventManager.RemoveListener(EventCollection.Global_OnExitTextMode, ExitTextMode);
		}

		public override void OnDestroy()
		{
			Destroy(gameObject);
		}

		public override void SetHapticFeedbackActive(bool enable)
		{
			m_hapticFeedbackEnabled = enable;
			DebuggingOutput.AddOutput("rumble", enable ? "Input [R]: Haptic feedback enabled" : "Input [R]: Haptic feedback disabled");
			SaveManager.Settings.Current.input_haptic = enable;
		}

		public override void SetRumble(int playerID, float strength, float duration)
		{
			if (!m_hapticFeedbackEnabled)
				return;

			if (m_rewiredPlayer.id != playerID)
			{
				Pelnevia.Framework.Console.LogWarning("Rumble for wrong player!?");
				return;
			}

			foreach (Joystick js in m_rewiredPlayer.controllers.Joysticks)
			{
				if (!js.supportsVibration)
					continue;

				if (js.vibrationMotorCount > 0)
					js.SetVibration(strength, strength);
			}

			// Each request schedules its own stop after duration seconds; StopRumble resolves
			// overlaps through the counter.
			m_overlappingRumble++;
			GameTime.CallDelayed(StopRumble, duration);
		}

		private void StopRumble()
		{
			// Motors stop only for the last pending request. With two overlapping rumbles the
			// count is 2 at the first stop, which just decrements it to 1, and the second stop,
			// seeing 1, halts vibration.
			if (m_overlappingRumble < 2)
			{
				foreach (Joystick js in m_rewiredPlayer.controllers.Joysticks)
				{
					if (!js.supportsVibration)
						continue;

					if (js.vibrationMotorCount > 0)
						js.StopVibration();
				}
			}
			m_overlappingRumble--;
		}

		private void EnterTextMode()
		{
			m_textInputMode = true;
		}

		private void ExitTextMode()
		{
			m_textInputMode = false;
		}

		protected override void OnUpdate()
		{
			if (!IsInAnyMenu && !m_player.Active)
				return;

			if (!m_modeChanged)
				CheckInput();
			else
				m_modeChanged = false;

			// Polling comes first, so processing works on this frame's raw values; outside
			// gameplay the filtered values are not updated and keep their last state.
			if (GameIsReadyAndRunning())
				ProcessInputForRunningGame();

		}

		private bool GameIsReadyAndRunning()
		{
			if (IsInAnyMenu || m_textInputMode)
				return false;

			if (GetMainCameraTransform() == null)
			{
				return false;
			}

			if (m_playerTransform == null)
			{
				m_playerTransform = m_player.instance.playerTransform;
				if (m_playerTransform == null)
				{
					return false;
				}
			}

			return true;
		}

		private void ProcessInputForRunningGame()
		{
			float steer = 0f;

			// A stick deflection longer than 0.1 steers toward that screen direction; otherwise
			// the direct joystick steer axis is used as is.
			float inputDirMgSqr = m_inputDirection.sqrMagnitude;
			if (inputDirMgSqr > 0.01f)
			{
				// player forward in relative 2d screen coords
				Vector3 playerFwd = m_playerTransform.forward;
				playerFwd.y = 0f;
				// The flattened player forward is moved into camera space so it can be compared
				// with the stick vector, whose x and z come from the stick's horizontal and
				// vertical axes.
				Vector3 playerFwdInCmrCoords = GetMainCameraTransform().InverseTransformDirection(playerFwd);
				m_playerForward2D.x = playerFwdInCmrCoords.x;

				// we want the normal for m_playerForward2D to the right.
				// to do so, we find out the vertical angle from our forward.
				float vertAngle = (playerFwdInCmrCoords.y == 0f) ? 0f : Mathf.Atan(playerFwdInCmrCoords.y / playerFwdInCmrCoords.z);
				// cosin is the ratio between real values and the values projected onto a plane,
				// so we dicide the z-axis value with the cos with the vertical angle to move our 2D plane onto the right plane.
				m_playerForward2D.z = playerFwdInCmrCoords.z / Mathf.Cos(vertAngle);

				m_inputDirection.Normalize();
				m_playerForward2D.Normalize();

				float d = Vector2D.Dot(m_inputDirection, m_playerForward2D);

				Vector2D normal = new Vector2D(-m_inputDirection.z, m_inputDirection.x);
				// The sign of forward projected on the input's perpendicular (-z, x) picks the
				// turn direction, and Mathf.Sign returns 1 for 0.
				float side = Mathf.Sign(Vector2D.Dot(m_playerForward2D, normal));
				// Input pointing more than 90 degrees away from forward is treated as
				// perpendicular, giving full turn strength.
				if (d < 0f)
					d = 0f;

				// Example: with the stick at 90 degrees to forward and squared length 0.5, d = 0
				// and steer = 0.625 × side. A squared length of 0.8 or more gives full strength,
				// and a stick along forward gives d = 1 and steer 0.
				steer = (1f - d*d) * Mathf.Clamp01(inputDirMgSqr * 1.25f) * side; // use squared length as sensivity weighting
			}
			else
			{
				steer = m_directSteer;
			}

			m_filteredSteer = Mathf.Lerp(m_filteredSteer, steer, m_filterStrength * GameTime.deltaTime);
			m_filteredAcceleration = Mathf.Lerp(m_filteredAcceleration, m_rawAccelerate, m_filterStrength * GameTime.deltaTime);
			// Boost held on the button is dropped while the accelerate axis is negative.
			m_boostActive = m_boostActive && (m_rawAccelerate >= 0f);
		}

		private void CheckInput()
		{
			// In menus the buttons only fire menu events, and the raw axes are zeroed so no stale
			// stick value carries into gameplay.
			if (IsInAnyMenu)
			{
				// Pause Menu actions
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.PauseLeaveDown)) // leave
					EventManager.TriggerEvent(EventCollection.PauseMenu_TryLeave);
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.PauseLeaveUp)) // restart
				{
					EventManager.TriggerEvent(EventCollection.PauseMenu_Restart);
					// Restart also reactivates this player; outside menus, OnUpdate does nothing
					// for an inactive player.
					PlayManager.PlayerActivate(m_player.ID);
				}

				// Creator Card menu actions
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.NextCard))
					EventManager.TriggerEvent(EventCollection.CreatorMenu_NextCard);

				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.PrevCard))
					EventManager.TriggerEvent(EventCollection.CreatorMenu_PrevCard);

				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.CardPage1))
					EventManager.TriggerEvent(EventCollection.CreatorMenu_SwitchToPage1);

				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.CardPage2))
					EventManager.TriggerEvent(EventCollection.CreatorMenu_SwitchToPage2);

				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.CardPage3))
					EventManager.TriggerEvent(EventCollection.CreatorMenu_SwitchToPage3);

				// Main Menu Panel/Button action
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.MM_MainMenu))
				{
					EventManager.TriggerEvent(EventCollection.MainMenu_ClickedButton_Back);
				}
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.MM_CreatorButton))
					EventManager.TriggerEvent(EventCollection.MainMenu_ClickedButton_Credits);
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.MM_OptionsButton))
					EventManager.TriggerEvent(EventCollection.MainMenu_ClickedButton_Options);
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.MM_ExitButton))
					EventManager.TriggerEvent(EventCollection.MainMenu_ClickedButton_Exit);
				if (m_rewiredPlayer.GetButtonDown((int)MenuActions.MM_PlayMenu))
					EventManager.TriggerEvent(EventCollection.PlayMenu_TryLoadLevel);

				m_inputDirection = Vector2.zero;
				m_rawAccelerate  = 0f;
				m_directSteer    = 0f;
			}
			else
			{
				// Get Input
				m_inputDirection.x = m_rewiredPlayer.GetAxis((int)Actions.Steer_x);
				// The stick's vertical axis is stored in z, the component compared with the
				// camera-space forward in ProcessInputForRunningGame.
				m_inputDirection.z = m_rewiredPlayer.GetAxis((int)Actions.Steer_y);
				m_rawAccelerate = m_rewiredPlayer.GetAxis((int)Actions.Accelerate);
				m_directSteer = m_rewiredPlayer.GetAxis((int)Actions.Joystick_Steer);

				// Handle Actions
				if (m_rewiredPlayer.GetButtonDown((int)Actions.Jump) && m_jumpEventReceiver != null) // jump
					m_jumpEventReceiver();

				if (m_rewiredPlayer.GetButtonDown((int)Actions.ToggleCamera)) // camera
					EventManager.TriggerEvent(EventCollection.GeneralInput_ToggleCamera);

				if (m_rewiredPlayer.GetButtonDown((int)Actions.Lotus)) // lotus turn
					EventManager.TriggerEvent(EventCollection.GeneralInput_LotusTurn);

				if (m_rewiredPlayer.GetButtonDown((int)Actions.NextCard))
					EventManager.TriggerEvent(EventCollection.CreatorMenu_NextCard);

				if (m_rewiredPlayer.GetButtonDown((int)Actions.Menu)) // pause
					EventManager.TriggerEvent(EventCollection.GeneralInput_TogglePause);

				// Boost follows the button's held state each frame, while the other actions react
				// only to the press.
				m_boostActive = m_rewiredPlayer.GetButton((int)Actions.Boost);

				// Saves a screenshot under the data path, named with month, day, hour, minute and
				// second, at twice the screen resolution.
				if (m_rewiredPlayer.GetButtonDown((int)Actions.Screenshot)) // screenshot
					UnityEngine.Application.CaptureScreenshot(UnityEngine.Application.dataPath + "/Screenshot_" + DateTime.Now.ToString("MM_dd-HH_mm_ss") + ".png", 2);
			}

		}

		public override void GetInput(out float steering, out float acceleration)
		{
			steering = m_filteredSteer;
			acceleration = m_filteredAcceleration;
		}

		public override bool BoostActive
		{
			get
			{
				return m_boostActive;
			}
		}
	}
}
