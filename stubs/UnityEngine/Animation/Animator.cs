// Stand-in for Unity's UnityEngine.Animator (the real engine cannot be had here).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Runs the state machine of a RuntimeAnimatorController (see its file for the rules): parameters, states,
    /// transitions and the StateMachineBehaviour callbacks, one step each frame. One layer (index 0); no motion is sampled.
    /// An Animator without a controller accepts every call and does nothing, as a placeholder.
    /// </summary>
    public partial class Animator : Behaviour
    {
        private RuntimeAnimatorController m_controller;
        private float m_speed = 1f;

        [NonSerialized] private bool m_built;
        [NonSerialized] private Dictionary<int, ParameterValue> m_parameters;

        private static uint[] s_crcTable;

        #region public

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set
            {
                if (ReferenceEquals(m_controller, value))
                {
                    return;
                }
                m_controller = value;
                m_built = false;
            }
        }

        public float speed
        {
            get { return m_speed; }
            set { m_speed = value; }
        }

        /// <summary>A stable hash of a name: the CRC-32 of its UTF-8 bytes.</summary>
        public static int StringToHash(string name)
        {
            if (s_crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return unchecked((int)(crc ^ 0xFFFFFFFFu));
        }

        public void SetTrigger(string name)
        {
            Set(StringToHash(name), name, 1f);
        }

        public void SetTrigger(int id)
        {
            Set(id, null, 1f);
        }

        public void ResetTrigger(string name)
        {
            Set(StringToHash(name), name, 0f);
        }

        public void ResetTrigger(int id)
        {
            Set(id, null, 0f);
        }

        public void SetBool(string name, bool value)
        {
            Set(StringToHash(name), name, value ? 1f : 0f);
        }

        public void SetBool(int id, bool value)
        {
            Set(id, null, value ? 1f : 0f);
        }

        public void SetFloat(int id, float value)
        {
            Set(id, null, value);
        }

        /// <summary>Goes to the named state (short name or full path, e.g. "Base Layer.Idle") at the next update.</summary>
        public void Play(string stateName)
        {
            if (!EnsureBuilt())
            {
                return;
            }
            if (!m_states.TryGetValue(stateName ?? "", out StateNode state))
            {
                Debug.LogWarning("Animator.Play: state '" + stateName + "' could not be found in " + m_controller.name);
                return;
            }
            m_pendingPlay = state;
        }

        /// <summary>Steps the state machine by deltaTime seconds (scaled by speed) at once.</summary>
        public void Update(float deltaTime)
        {
            Step(deltaTime);
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex)
        {
            if (layerIndex != 0)
            {
                Debug.LogError("Animator.GetAnimatorTransitionInfo: invalid layer index " + layerIndex);
                return new AnimatorTransitionInfo();
            }
            return m_transitionRemaining > 0f ? new AnimatorTransitionInfo(m_transitionNameHash) : new AnimatorTransitionInfo();
        }

        /// <summary>This Animator's own copies of the controller's behaviours of type T, states and machines alike.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            List<T> found = new List<T>();
            if (EnsureBuilt())
            {
                foreach (StateMachineBehaviour b in m_behaviours)
                {
                    if (b is T t)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        #endregion

        #region parameters

        private sealed class ParameterValue
        {
            public string name;
            public AnimatorControllerParameterType type;
            /// <summary>Floats as they are, ints truncated, bools and triggers as 1 or 0.</summary>
            public float value;
        }

        private void Set(int id, string name, float value)
        {
            if (!EnsureBuilt())
            {
                return;
            }
            if (!m_parameters.TryGetValue(id, out ParameterValue p))
            {
                Debug.LogWarning("Animator: parameter '" + (name ?? id.ToString()) + "' does not exist in " + m_controller.name);
                return;
            }
            switch (p.type)
            {
                case AnimatorControllerParameterType.Int:
                    p.value = (int)value;
                    break;
                case AnimatorControllerParameterType.Bool:
                case AnimatorControllerParameterType.Trigger:
                    p.value = value != 0f ? 1f : 0f;
                    break;
                default:
                    p.value = value;
                    break;
            }
        }

        /// <summary>True if every condition holds; the triggers tested with If are added to triggers.</summary>
        private bool ConditionsHold(RuntimeAnimatorController.Transition t, List<ParameterValue> triggers)
        {
            if (t.conditions == null)
            {
                return true;
            }
            List<ParameterValue> used = new List<ParameterValue>();
            foreach (RuntimeAnimatorController.Condition c in t.conditions)
            {
                if (c == null)
                {
                    continue;
                }
                if (!m_parameters.TryGetValue(StringToHash(c.parameter), out ParameterValue p))
                {
                    return false;
                }
                bool holds;
                switch (c.mode)
                {
                    case RuntimeAnimatorController.ConditionMode.If:
                        holds = p.value != 0f;
                        break;
                    case RuntimeAnimatorController.ConditionMode.IfNot:
                        holds = p.value == 0f;
                        break;
                    case RuntimeAnimatorController.ConditionMode.Greater:
                        holds = p.value > c.threshold;
                        break;
                    case RuntimeAnimatorController.ConditionMode.Less:
                        holds = p.value < c.threshold;
                        break;
                    case RuntimeAnimatorController.ConditionMode.Equals:
                        holds = p.value == c.threshold;
                        break;
                    case RuntimeAnimatorController.ConditionMode.NotEqual:
                        holds = p.value != c.threshold;
                        break;
                    default:
                        holds = false;
                        break;
                }
                if (!holds)
                {
                    return false;
                }
                if (p.type == AnimatorControllerParameterType.Trigger && c.mode == RuntimeAnimatorController.ConditionMode.If)
                {
                    used.Add(p);
                }
            }
            triggers.AddRange(used);
            return true;
        }

        #endregion
    }
}
