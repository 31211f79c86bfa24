/*
 * Changes the play camera when a player enters, according to m_mode. It can override the camera
 * parameters, blend to a replacement camera transform weighted by m_maxInfluence, or reset the
 * overrides chosen by m_resetFlags. Each of these blends over m_blendTime.
 */
using Pelnevia.Downhill.Cameras;
using Pelnevia.Downhill.Cameras.Modifier;
using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	public class TrackCameraTrigger : VehicleTrigger
	{
		[SerializeField]
		private CameraTriggerMode m_mode;
		[SerializeField]
		private CameraModifierParameters m_overrideParameter;
		[SerializeField]
		private ResetFlags m_resetFlags = ResetFlags.Distance | ResetFlags.Pitch | ResetFlags.VerticalShift | ResetFlags.Heading | ResetFlags.ReplacementCamera;
		[SerializeField]
		private Transform m_replacementCamera;
		[SerializeField]
		private float m_blendTime = 2f;
		[SerializeField]
		private float m_maxInfluence = 1.0f;
		[SerializeField]
		private bool m_cinematicMode;

		[HideInInspector, SerializeField]
		private int m_API_version;

		private void OnEnable()
		{
			// The data migration runs only in play mode, so edit-mode enables leave the serialized
			// data untouched.
			if (Application.isPlaying)
				APIUpdate();
		}

		public override void OnPlayerEnter(int playerID, bool isCollision)
		{
			switch (m_mode)
			{
				case CameraTriggerMode.CameraParameters:
					CameraManager.playCamera.Override(m_overrideParameter, m_blendTime);
					break;
				case CameraTriggerMode.ReplacementCamera:
					CameraManager.playCamera.Override(m_replacementCamera, m_maxInfluence, m_blendTime);
					break;
				case CameraTriggerMode.Reset:
					// The flags enum is passed as its int bit pattern, so several reset parts can
					// be combined.
					CameraManager.playCamera.ResetOverride(m_blendTime, (int)m_resetFlags);
					break;
			}
		}

		private void APIUpdate()
		{
			// This is a one-time upgrade of data saved before version 1. Relative (non-absolute)
			// parameters get a vertical shift range of -0.15 to 0.15, and the version is then
			// raised so later enables skip the upgrade.
			if (m_API_version < 1)
			{
				if (!m_overrideParameter.absolute)
				{
					m_overrideParameter.verticalShiftMin = -0.15f;
					m_overrideParameter.verticalShiftMax = 0.15f;
				}
				m_API_version = 1;
			}
		}

		private enum CameraTriggerMode
		{
			CameraParameters,
			ReplacementCamera,
			Reset
		}
	}
}
