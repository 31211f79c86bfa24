/*
 * Switches the SFX mixer between an on and an off snapshot. It loads a MixerGroups asset from
 * Resources and starts in the off snapshot. It then fades to on when the game plays and back to
 * off on pause, each over 0.25 seconds.
 */
using UnityEngine;
using UnityEngine.Audio;

using Pelnevia.Downhill.Managers;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Audio;


namespace Pelnevia.Downhill
{
	public class AudioManager : Manager<AudioManager>
	{
		private MixerGroups m_mixerGroups;


		#region ManagerMethods

			protected override void Initialize()
			{
				EventManager.AddListener(EventCollection.Game_OnPlay, OnPlay);
				EventManager.AddListener(EventCollection.Game_OnPause, OnPause);

				// Must run before the snapshot call below, because that call reads the mixer and
				// snapshots from m_mixerGroups.
				LoadAudioMixer();
				SetAudioMixerSnapshot(m_mixerGroups.SFX, m_mixerGroups.SFX_Off, 0.25f);
			}

		#endregion

		private void LoadAudioMixer()
		{
			m_mixerGroups = Resources.Load<MixerGroups>(ResourceCollection.Misc.AudioMixer);
		}

		private void SetAudioMixerSnapshot(AudioMixer mixer, AudioMixerSnapshot snapshot, float time)
		{
			// A single snapshot with weight 1 turns the blend into a plain transition to that
			// snapshot over time seconds.
			mixer.TransitionToSnapshots( new AudioMixerSnapshot[] { snapshot }, new float[] { 1f }, time );
		}

		private void OnPlay()
		{
			SetAudioMixerSnapshot( m_mixerGroups.SFX, m_mixerGroups.SFX_On, 0.25f );
		}

		private void OnPause()
		{
			SetAudioMixerSnapshot( m_mixerGroups.SFX, m_mixerGroups.SFX_Off, 0.25f );
		}
	}
}
