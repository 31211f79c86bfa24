// Stand-in for Unity's audio mixer assets UnityEngine.Audio.AudioMixer, AudioMixerGroup and AudioMixerSnapshot
// (the real engine cannot be had here): nothing is mixed; the mixer keeps its exposed parameters and the snapshot it was sent to.
//
// Asset (Resources/<path>.json), snapshots written inside the mixer:
// { "type": "UnityEngine.Audio.AudioMixer",
//   "m_snapshots": [ { "type": "UnityEngine.Audio.AudioMixerSnapshot", "name": "SFX_On" } ],
//   "m_exposedParameters": [ { "name": "SFXVolume", "value": 0 } ] }
// A snapshot may also be an asset of its own that names its mixer: { "type": "UnityEngine.Audio.AudioMixerSnapshot", "m_audioMixer": "@Audio/AudioMixer" };
// a group is an asset of its own: { "type": "UnityEngine.Audio.AudioMixerGroup" }.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>An exposed parameter and its value.</summary>
        [Serializable]
        private class Parameter
        {
            public string name;
            public float value;
        }

        [SerializeField] private List<AudioMixerSnapshot> m_snapshots = new List<AudioMixerSnapshot>();
        [SerializeField] private List<Parameter> m_exposedParameters = new List<Parameter>();

        [NonSerialized] private AudioMixerSnapshot m_currentSnapshot;

        /// <summary>Stand-in only: the snapshot the mixer was last sent to (null before any), for the host and tests.</summary>
        public AudioMixerSnapshot currentSnapshot
        {
            get { return m_currentSnapshot; }
        }

        /// <summary>Blends to the given snapshots; the one with the greatest weight becomes the current snapshot.</summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            if (snapshots == null || weights == null || snapshots.Length != weights.Length)
            {
                throw new ArgumentException("snapshots and weights must be arrays of the same length");
            }
            AudioMixerSnapshot strongest = null;
            float best = float.NegativeInfinity;
            for (int i = 0; i < snapshots.Length; i++)
            {
                if (snapshots[i] != null && weights[i] > best)
                {
                    best = weights[i];
                    strongest = snapshots[i];
                }
            }
            if (strongest != null)
            {
                strongest.m_audioMixer = strongest.m_audioMixer ?? this;
                m_currentSnapshot = strongest;
            }
        }

        /// <summary>Sets an exposed parameter; false when the mixer exposes no parameter of that name.</summary>
        public bool SetFloat(string name, float value)
        {
            Parameter parameter = Find(name);
            if (parameter == null)
            {
                return false;
            }
            parameter.value = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            Parameter parameter = Find(name);
            value = parameter != null ? parameter.value : 0f;
            return parameter != null;
        }

        private Parameter Find(string name)
        {
            return m_exposedParameters.Find(p => p.name == name);
        }
    }

    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        [SerializeField] internal AudioMixer m_audioMixer;

    }
}
