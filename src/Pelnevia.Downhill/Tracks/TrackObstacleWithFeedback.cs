/*
 * Extends the obstacle with hit feedback: an optional shake, a particle burst and an impact sound,
 * each scaled by the impact force. Initialize runs from OnAwake before the base Awake logic. It
 * spawns the particle prefab as a child and, when no shake transform is assigned, caches the
 * renderer and property block for the shader path. The Shake coroutine either rotates
 * m_shakeTransform or writes a _Wind vector into the property block, and both it and OnReset
 * restore the rest state.
 */
using Pelnevia.Downhill.Effects;
using Pelnevia.Downhill.Environment.Weather;
using Pelnevia.Downhill.Vehicle;

using Pelnevia.Framework;
using Pelnevia.Framework.Audio;
using Pelnevia.Framework.Constants;

using System.Collections;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	/// <summary>
	/// Track trigger that causes the player to lose control and start crashed, with an extra feedback shake.
	/// </summary>
	public class TrackObstacleWithFeedback : TrackObstacle
	{
		[SerializeField]
		private bool m_shakeOnCrash;
		[SerializeField]
		private float m_shakeStrength = 0.5f;
		[SerializeField]
		private float m_shakeDuration = 0.75f;
		[SerializeField]
		private float m_shakeFrequency = 3f;
		[SerializeField]
		private GameObject m_particlePrefab;
		[SerializeField]
		private float m_emissionCount = 2f;
		[SerializeField]
		private AudioClipGroup m_impactAudioGroup;

		private ParticleSystem m_particleSystem;

		// References for impact visual feedback
		[HideInInspector, SerializeField]
		private Transform m_shakeTransform;
		private MaterialPropertyBlock m_matPropBlock;
		private Renderer m_renderer;

		private bool m_initialized;

		protected override void OnAwake()
		{
			Initialize();
			base.OnAwake();
		}

		public void Initialize()
		{
			if (m_particlePrefab != null)
			{
				// The prefab's local pose is saved before reparenting and applied again
				// afterwards. Setting parent keeps the world pose, so this step makes the prefab's
				// own values act as offsets from the obstacle.
				var particleObject = Instantiate(m_particlePrefab);
				var particleTransform = particleObject.transform;
				Vector3 pos = particleTransform.localPosition;
				Quaternion rot = particleTransform.localRotation;
				Vector3 scale = particleTransform.localScale;
				particleTransform.parent = transform;
				particleTransform.localPosition = pos;
				particleTransform.localRotation = rot;
				particleTransform.localScale = scale;
				m_particleSystem = particleObject.GetComponent<ParticleSystem>();
			}

			// With no shake transform the shader path is used. Copying the current block first
			// keeps existing per-renderer overrides when _Wind is added.
			if (m_shakeTransform == null)
			{
				m_renderer = GetComponent<Renderer>();
				m_matPropBlock = new MaterialPropertyBlock();
				m_renderer.GetPropertyBlock(m_matPropBlock);
			}

			m_initialized = true;
		}

		protected override void OnReset()
		{
			// Reset can run before Awake has called Initialize, and this guard skips renderer and
			// particle references that do not exist yet.
			if (m_initialized)
			{
				if (m_shakeOnCrash)
				{
					if (m_shakeTransform != null)
					{
						m_shakeTransform.localRotation = Quaternion.identity;
					}
					else
					{
						// Passing null clears the renderer's overrides, which drops the _Wind
						// offset.
						m_renderer.SetPropertyBlock(null);
					}
					StopCoroutine("Shake");
				}

				if (m_particleSystem != null)
					m_particleSystem.Clear();
			}
			base.OnReset();
		}

		public override void OnPlayerEnter(int playerID, bool isCollision)
		{
			base.OnPlayerEnter(playerID, isCollision);

			if (m_shakeOnCrash)
			{
				// Stopping first makes a new hit replace a running shake instead of stacking two.
				StopCoroutine("Shake");
				StartCoroutine("Shake", m_impact);
			}

			if (m_particleSystem != null)
			{
				// The particle system is aimed along the vehicle's speed at impact.
				m_particleSystem.transform.rotation = Quaternion.LookRotation(m_impact.speed, Vector3Constant.up);
				// The burst count is m_emissionCount * force, truncated to a short: 2 * 3.6 = 7.2
				// gives 7, and zero force gives no particles.
				var burst = new ParticleSystem.Burst(0, (short)(m_emissionCount * m_impact.force));
				m_particleSystem.emission.SetBursts(new ParticleSystem.Burst[] {burst}, 1);
				m_particleSystem.Play();

				var particleWind = m_particleSystem.GetComponent<ParticleWind>();
				particleWind.UpdateWind();
			}
			
			if (m_impactAudioGroup != null)
			{
				// The impact force is passed along with the clip group.
				SoundFXPlayer.PlayOnce(m_impactAudioGroup, m_impact.force);
			}
		}

		private IEnumerator Shake(Impact impact)
		{
			// progress runs from 0 to 1 over m_shakeDuration seconds, advanced by deltaTime /
			// duration each frame.
			float invDuration = 1 / m_shakeDuration;
			float progress = 0;

			// The sine argument reaches frequency * duration radians at the end: 3 * 0.75 gives
			// 2.25 radians, less than half a cycle.
			float frequencyMultiplier = m_shakeFrequency * m_shakeDuration;
			float shakeStrength = m_shakeStrength * impact.force;

			float randomOffset = Random.Range(0, 3.14f);

			Vector2D dV = impact.speed.normalized;
			// The axis is perpendicular to the horizontal impact direction, so the object tips
			// along the hit. Direction (1, 0) gives axis (0, 0, -1).
			Vector3 rotationAxis = new Vector3(dV.z, 0, -dV.x);

			float revProgress = 1f;
			float shakeAmount = 0f;

			while (progress < 1)
			{
				// The amplitude fades with the square of the remaining progress, so at progress
				// 0.5 it is a quarter of full strength.
				shakeAmount = Mathf.Sin(progress * frequencyMultiplier) * shakeStrength * revProgress * revProgress;
				if (m_shakeTransform != null)
				{
					UpdateShakePositionTransform(rotationAxis, shakeAmount);
				}
				else
				{
					UpdateShakePositionShader(dV, shakeAmount);
				}

				// The first frame uses progress 0, where the sine and so the offset are zero.
				yield return null;
				progress += Time.deltaTime * invDuration;

				revProgress = 1 - progress;
			}

			// The rest state is restored once the loop ends.
			if (m_shakeTransform != null)
			{
				m_shakeTransform.localRotation = Quaternion.identity;
			}
			else
			{
				m_renderer.SetPropertyBlock(null);
			}
		}

		private void UpdateShakePositionTransform(Vector3 rotationAxis, float rotation)
		{
			// Resetting to identity first makes each frame's angle absolute instead of adding to
			// the previous one.
			m_shakeTransform.localRotation = Quaternion.identity;
			m_shakeTransform.RotateAround(m_shakeTransform.position, rotationAxis, rotation);
		}

		private void UpdateShakePositionShader(Vector2D impactDirection, float rotation)
		{
			// The offset is the impact direction scaled by 0.1 * rotation and added to the global
			// wind, so a zero shake amount leaves the wind unchanged.
			m_matPropBlock.SetVector("_Wind", new Vector4(impactDirection.x, impactDirection.z, 0, 0) * 0.1f * rotation + GlobalWind.CurrentWind);
			m_renderer.SetPropertyBlock(m_matPropBlock);
		}
	}
}
