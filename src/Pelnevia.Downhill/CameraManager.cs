/*
 * Keeps one menu camera and one play camera, each instantiated from Resources the first time its
 * setup event fires and reused after that. Setting up one camera disables the other and records
 * the new one as activeCamera. Every fullscreen effect quad under either camera, inactive ones
 * included, goes into one list. That way a single post-effects flag, read from and saved to the
 * settings, can be applied to all quads and both cameras at once.
 */
using System.Collections.Generic;

using UnityEngine;

using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.Cameras;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Downhill.SaveGame;

namespace Pelnevia.Downhill
{
	public class CameraManager : Manager<CameraManager>
	{


		private MenuCamera m_menuCamera;
		private PlayCamera m_playCamera;


		private bool m_postFXEnabled = true;
		private List<FullscreenEffectQuad> m_quadPostEffects = new List<FullscreenEffectQuad>();

		/// <summary>
		/// Null until SetupMenuCameras has run once; playCamera is likewise null until
		/// SetupPlayCamera has run.
		/// </summary>
		public static IMenuCamera menuCamera
		{
			get
			{
				return Instance.m_menuCamera;
			}
		}

		public static IPlayCamera playCamera
		{
			get
			{
				return Instance.m_playCamera;
			}
		}

		public static ICamera activeCamera
		{
			get;
			private set;
		}

		protected override void Initialize()
		{
			EventManager.AddListener(EventCollection.Global_SetMenuCameraInputMode, SetupMenuCameras);
			EventManager.AddListener(EventCollection.Global_SetPlayCameraTarget, SetupPlayCamera);
			EventManager.AddListener(EventCollection.Global_TogglePostFX, TogglePostFX);

			// Any saved level above 0 counts as enabled, while TogglePostFX writes back only 1 or
			// 0.
			m_postFXEnabled = SaveManager.Settings.Current.postFXLevel > 0;
		}

		private void SetupMenuCameras()
		{
			if (m_playCamera != null)
				m_playCamera.gameObject.SetActive(false);

			if (m_menuCamera == null)
			{
				m_menuCamera = LoadCamera<MenuCamera>(ResourceCollection.Cameras.MenuCamera);
				// Quads are collected only when the camera is first loaded, so the list never
				// holds a camera's quads twice.
				m_quadPostEffects.AddRange(m_menuCamera.GetComponentsInChildren<FullscreenEffectQuad>(true));
			}

			m_menuCamera.gameObject.SetActive(true);
			m_menuCamera.Initialize();
			// Runs after activation so that the camera just shown picks up the current
			// post-effects state.
			UpdatePostFX();
			activeCamera = m_menuCamera;
		}

		private void SetupPlayCamera()
		{
			if (m_menuCamera != null)
				m_menuCamera.gameObject.SetActive(false);

			if (m_playCamera == null)
			{
				m_playCamera = LoadCamera<PlayCamera>(ResourceCollection.Cameras.PlayCamera);
				m_quadPostEffects.AddRange(m_playCamera.GetComponentsInChildren<FullscreenEffectQuad>(true));
			}

			m_playCamera.gameObject.SetActive(true);
			m_playCamera.Initialize();
			UpdatePostFX();
			activeCamera = m_playCamera;
		}

		private T LoadCamera<T>(string path) where T : Component
		{
			GameObject asset = Resources.Load<GameObject>(path);
			GameObject instance = GameObject.Instantiate(asset);
			return instance.GetComponent<T>();
		}

		private void TogglePostFX()
		{
			m_postFXEnabled = !m_postFXEnabled;
			SaveManager.Settings.Current.postFXLevel = (m_postFXEnabled ? 1 : 0);
			UpdatePostFX();
		}

		private void UpdatePostFX()
		{
			for (int i = 0; i < m_quadPostEffects.Count; i++)
			{
				m_quadPostEffects[i].SetActive(m_postFXEnabled);
			}
			if (m_menuCamera != null)
				m_menuCamera.SetPostFX(m_postFXEnabled);

			if (m_playCamera != null)
				m_playCamera.SetPostFX(m_postFXEnabled);
		}
	}
}
