// Stand-in for Unity's UnityEngine.ParticleSystem (the real engine cannot be had here): no particle is drawn or moved;
// the system keeps its settings and counts its particles: emitted by Emit(n), by bursts and by the rate over time while
// it plays, each living startLifetime seconds.
//
// In a prefab: { "type": "UnityEngine.ParticleSystem", "m_looping": true, "m_duration": 5, "m_startLifetime": 2, "m_playOnAwake": false,
//   "m_emission": { "rateOverTime": { "m_mode": "Constant", "m_constantMax": 10 } } }
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public class ParticleSystem : Behaviour
    {
        #region settings types

        /// <summary>A value given as one constant or as a range between two constants (curves are not kept).</summary>
        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] private ParticleSystemCurveMode m_mode;
            [SerializeField] private float m_constantMin;
            [SerializeField] private float m_constantMax;

            public MinMaxCurve(float constant)
            {
                m_mode = ParticleSystemCurveMode.Constant;
                m_constantMin = 0f;
                m_constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_mode = ParticleSystemCurveMode.TwoConstants;
                m_constantMin = min;
                m_constantMax = max;
            }

            public ParticleSystemCurveMode mode
            {
                get { return m_mode; }
                set { m_mode = value; }
            }

            public float constant
            {
                get { return m_constantMax; }
                set { m_constantMax = value; }
            }

            public float constantMin
            {
                get { return m_constantMin; }
                set { m_constantMin = value; }
            }

            public float constantMax
            {
                get { return m_constantMax; }
                set { m_constantMax = value; }
            }

            /// <summary>The value used by the stand-in: the constant, or the middle of the two constants.</summary>
            internal float Mean
            {
                get { return m_mode == ParticleSystemCurveMode.TwoConstants ? (m_constantMin + m_constantMax) * 0.5f : m_constantMax; }
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        /// <summary>A number of particles emitted at a time of each cycle.</summary>
        [Serializable]
        public struct Burst
        {
            public float time;
            public short minCount;
            public short maxCount;

            public Burst(float time, short count)
            {
                this.time = time;
                minCount = count;
                maxCount = count;
            }
        }

        [Serializable]
        private class EmissionSettings
        {
            public bool enabled = true;
            public MinMaxCurve rateOverTime = new MinMaxCurve(10f);
            public Burst[] bursts = new Burst[0];
        }

        [Serializable]
        private class ForceOverLifetimeSettings
        {
            public bool enabled;
            public MinMaxCurve x;
            public MinMaxCurve y;
            public MinMaxCurve z;
        }

        [Serializable]
        private class InheritVelocitySettings
        {
            public bool enabled;
            public MinMaxCurve curve;
        }

        #endregion

        #region modules

        /// <summary>The emission settings of a system; changes go straight to the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_system;

            internal EmissionModule(ParticleSystem system)
            {
                m_system = system;
            }

            public bool enabled
            {
                get { return m_system.m_emission.enabled; }
                set { m_system.m_emission.enabled = value; }
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_system.m_emission.rateOverTime; }
                set { m_system.m_emission.rateOverTime = value; }
            }

            /// <summary>Replaces the bursts with the first <paramref name="size"/> of the given ones.</summary>
            public void SetBursts(Burst[] bursts, int size)
            {
                Burst[] kept = new Burst[Mathf.Clamp(size, 0, bursts.Length)];
                Array.Copy(bursts, kept, kept.Length);
                m_system.m_emission.bursts = kept;
            }
        }

        /// <summary>The force over lifetime settings of a system; changes go straight to the system.</summary>
        public struct ForceOverLifetimeModule
        {
            private readonly ParticleSystem m_system;

            internal ForceOverLifetimeModule(ParticleSystem system)
            {
                m_system = system;
            }

            public bool enabled
            {
                get { return m_system.m_forceOverLifetime.enabled; }
                set { m_system.m_forceOverLifetime.enabled = value; }
            }

            public MinMaxCurve x
            {
                get { return m_system.m_forceOverLifetime.x; }
                set { m_system.m_forceOverLifetime.x = value; }
            }

            public MinMaxCurve y
            {
                get { return m_system.m_forceOverLifetime.y; }
                set { m_system.m_forceOverLifetime.y = value; }
            }

            public MinMaxCurve z
            {
                get { return m_system.m_forceOverLifetime.z; }
                set { m_system.m_forceOverLifetime.z = value; }
            }
        }

        /// <summary>The inherit velocity settings of a system; changes go straight to the system.</summary>
        public struct InheritVelocityModule
        {
            private readonly ParticleSystem m_system;

            internal InheritVelocityModule(ParticleSystem system)
            {
                m_system = system;
            }

            public MinMaxCurve curve
            {
                get { return m_system.m_inheritVelocity.curve; }
                set { m_system.m_inheritVelocity.curve = value; }
            }
        }

        #endregion

        [SerializeField] private bool m_looping = true;
        [SerializeField] private float m_duration = 5f;
        [SerializeField] private bool m_playOnAwake = true;
        [SerializeField] private float m_startLifetime = 5f;
        [SerializeField] private float m_startSpeed = 5f;
        [SerializeField] private float m_startSize = 1f;
        [SerializeField] private Color m_startColor = Color.white;
        [SerializeField] private float m_gravityModifier;
        [SerializeField] private EmissionSettings m_emission = new EmissionSettings();
        [SerializeField] private ForceOverLifetimeSettings m_forceOverLifetime = new ForceOverLifetimeSettings();
        [SerializeField] private InheritVelocitySettings m_inheritVelocity = new InheritVelocitySettings();

        [NonSerialized] private bool m_playing;
        [NonSerialized] private bool m_emitting;
        [NonSerialized] private bool m_paused;
        [NonSerialized] private float m_cycleTime;
        [NonSerialized] private float m_rateRemainder;
        [NonSerialized] private int m_emittedCount;
        [NonSerialized] private List<float> m_particleAges = new List<float>();

        #region settings

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public ForceOverLifetimeModule forceOverLifetime
        {
            get { return new ForceOverLifetimeModule(this); }
        }

        public InheritVelocityModule inheritVelocity
        {
            get { return new InheritVelocityModule(this); }
        }

        public Color startColor
        {
            get { return m_startColor; }
            set { m_startColor = value; }
        }

        public float startSpeed
        {
            get { return m_startSpeed; }
            set { m_startSpeed = value; }
        }

        public float startSize
        {
            get { return m_startSize; }
            set { m_startSize = value; }
        }

        public float gravityModifier
        {
            get { return m_gravityModifier; }
            set { m_gravityModifier = value; }
        }

        #endregion

        #region playing

        /// <summary>True from Play until Stop, or until a system that does not loop has ended and its particles have died; false while inactive.</summary>
        public bool isPlaying
        {
            get { return m_playing && !m_paused && isActiveAndEnabled; }
        }

        /// <summary>Stand-in only: every particle emitted since the system was made (by Emit, bursts and rate), for the host and tests.</summary>
        public int emittedCount
        {
            get { return m_emittedCount; }
        }

        /// <summary>Starts the system from the beginning of its cycle, or resumes it when paused.</summary>
        public void Play()
        {
            if (m_paused)
            {
                m_paused = false;
                return;
            }
            if (!m_playing || !m_emitting)
            {
                m_cycleTime = 0f;
                m_rateRemainder = 0f;
            }
            m_playing = true;
            m_emitting = true;
        }

        /// <summary>Stops emitting; the particles alive die in their time.</summary>
        public void Stop()
        {
            m_playing = false;
            m_emitting = false;
            m_paused = false;
        }

        /// <summary>Freezes the system and its particles until Play.</summary>
        public void Pause()
        {
            m_paused = true;
        }

        /// <summary>Removes every particle alive.</summary>
        public void Clear()
        {
            m_particleAges.Clear();
        }

        /// <summary>Emits count particles at once, whether the system plays or not.</summary>
        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                m_particleAges.Add(0f);
            }
            m_emittedCount += Mathf.Max(0, count);
        }

        #endregion

        #region engine

        /// <summary>With playOnAwake the system starts as it is enabled.</summary>
        internal override void EngineEnable()
        {
            if (m_playOnAwake)
            {
                Play();
            }
        }

        /// <summary>A system that is disabled or inactive stops and loses its particles.</summary>
        internal override void EngineDisable()
        {
            Stop();
            Clear();
        }

        internal override void EngineUpdate()
        {
            if (m_paused)
            {
                return;
            }
            float dt = Time.deltaTime;
            for (int i = m_particleAges.Count - 1; i >= 0; i--)
            {
                m_particleAges[i] += dt;
                if (m_particleAges[i] >= m_startLifetime)
                {
                    m_particleAges.RemoveAt(i);
                }
            }
            if (m_emitting)
            {
                EmitOverTime(dt);
            }
            else if (m_playing && m_particleAges.Count == 0)
            {
                m_playing = false;
            }
        }

        private void EmitOverTime(float dt)
        {
            float from = m_cycleTime;
            float to = m_cycleTime + dt;
            if (m_emission.enabled)
            {
                m_rateRemainder += Mathf.Max(0f, m_emission.rateOverTime.Mean) * dt;
                int count = Mathf.FloorToInt(m_rateRemainder);
                m_rateRemainder -= count;
                Emit(count);
                foreach (Burst burst in m_emission.bursts)
                {
                    if (burst.time >= from && burst.time < to)
                    {
                        Emit(burst.minCount);
                    }
                }
            }
            m_cycleTime = to;
            if (m_cycleTime >= m_duration)
            {
                if (m_looping)
                {
                    m_cycleTime -= m_duration;
                }
                else
                {
                    m_emitting = false;
                }
            }
        }

        #endregion
    }
}
