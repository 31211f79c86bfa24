using Pelnevia.Framework.Sound;
using UnityEngine;

namespace Pelnevia.Framework.Audio
{
    /// <summary>
    /// Plays a sound of an <see cref="AudioClipGroup"/> once, on a pooled AudioSource: a random clip of the group,
    /// or the clip that fits an intensity (0 = the group's first, softest clip; 1 = its last, strongest).
    /// A 3D group given a Transform sounds at that Transform's position; otherwise the sound is played flat (2D).
    /// </summary>
    public static class SoundFXPlayer
    {
        public static void PlayOnce(AudioClipGroup group, float volume)
        {
            Play(group, group.GetRandomClip(), volume, null);
        }

        public static void PlayOnce(AudioClipGroup group, float volume, float intensity)
        {
            Play(group, group.GetClip(intensity), volume, null);
        }

        public static void PlayOnce(AudioClipGroup group, float volume, Transform source)
        {
            Play(group, group.GetRandomClip(), volume, source);
        }

        public static void PlayOnce(AudioClipGroup group, float volume, Transform source, float intensity)
        {
            Play(group, group.GetClip(intensity), volume, source);
        }

        private static void Play(AudioClipGroup group, AudioClip clip, float volume, Transform source)
        {
            if (clip == null)
            {
                return;
            }

            AudioSource audioSource = AudioSourcePool.GetFreeSource();
            bool placed = group.Is3DSound && source != null;
            if (placed)
            {
                audioSource.transform.position = source.position;
            }
            audioSource.spatialBlend = placed ? 1f : 0f;
            audioSource.outputAudioMixerGroup = group.mixerGroup;
            audioSource.clip = clip;
            audioSource.loop = false;
            audioSource.volume = volume;
            audioSource.Play();
        }
    }
}
