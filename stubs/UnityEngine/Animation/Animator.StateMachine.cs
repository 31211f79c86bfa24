// Stand-in for Unity's UnityEngine.Animator (the real engine cannot be had here): the state machine it runs.
using System;
using System.Collections.Generic;
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    public partial class Animator
    {
        private const string ExitName = "Exit";
        private const string AnyStateName = "AnyState";
        private const int MaxRouteDepth = 32;

        [NonSerialized] private Dictionary<string, StateNode> m_states;
        [NonSerialized] private Dictionary<string, MachineNode> m_machines;
        [NonSerialized] private List<StateMachineBehaviour> m_behaviours;
        [NonSerialized] private MachineNode m_root;
        [NonSerialized] private StateNode m_current;
        [NonSerialized] private StateNode m_pendingPlay;
        [NonSerialized] private float m_timeInState;
        [NonSerialized] private float m_transitionRemaining;
        [NonSerialized] private int m_transitionNameHash;

        private sealed class MachineNode
        {
            public RuntimeAnimatorController.StateMachine data;
            public MachineNode parent;
            public int pathHash;
            /// <summary>This machine's behaviours.</summary>
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            /// <summary>The behaviours of this machine and the machines around it, outermost first.</summary>
            public List<StateMachineBehaviour> chain = new List<StateMachineBehaviour>();
        }

        private sealed class StateNode
        {
            public RuntimeAnimatorController.State data;
            public MachineNode machine;
            public string name;
            public float length;
            /// <summary>The behaviours that get this state's callbacks: the machines' around it, then its own.</summary>
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        /// <summary>Where a transition leads once entries and exits are followed.</summary>
        private sealed class Route
        {
            public StateNode target;
            public List<MachineNode> exited = new List<MachineNode>();
            public List<MachineNode> entered = new List<MachineNode>();
            public List<ParameterValue> triggers = new List<ParameterValue>();
        }

        internal override void EngineUpdate()
        {
            Step(Time.deltaTime);
        }

        #region build

        /// <summary>Builds the runtime state of the controller once (parameters at their defaults, own behaviour copies).</summary>
        private bool EnsureBuilt()
        {
            if (!m_built)
            {
                m_built = true;
                m_parameters = new Dictionary<int, ParameterValue>();
                m_states = new Dictionary<string, StateNode>();
                m_machines = new Dictionary<string, MachineNode>();
                m_behaviours = new List<StateMachineBehaviour>();
                m_root = null;
                m_current = null;
                m_pendingPlay = null;
                m_timeInState = 0f;
                m_transitionRemaining = 0f;
                m_transitionNameHash = 0;
                if (m_controller != null)
                {
                    foreach (RuntimeAnimatorController.Parameter p in m_controller.parameters ?? new RuntimeAnimatorController.Parameter[0])
                    {
                        float value = p.kind == AnimatorControllerParameterType.Float ? p.defaultFloat
                            : p.kind == AnimatorControllerParameterType.Int ? p.defaultInt
                            : p.kind == AnimatorControllerParameterType.Bool && p.defaultBool ? 1f : 0f;
                        m_parameters[StringToHash(p.name)] = new ParameterValue { name = p.name, type = p.kind, value = value };
                    }
                    // Only the controller's single root machine runs, reported as layer 0. Unity
                    // runs a separate state machine for each layer of the controller.
                    RuntimeAnimatorController.StateMachine root = m_controller.stateMachine ?? new RuntimeAnimatorController.StateMachine();
                    m_root = AddMachine(root, null, string.IsNullOrEmpty(root.name) ? "Base Layer" : root.name);
                    CheckTargets();
                }
            }
            return m_root != null;
        }

        private MachineNode AddMachine(RuntimeAnimatorController.StateMachine data, MachineNode parent, string path)
        {
            MachineNode machine = new MachineNode { data = data, parent = parent, pathHash = StringToHash(path) };
            if (parent != null)
            {
                m_machines[data.name ?? ""] = machine;
                machine.chain.AddRange(parent.chain);
            }
            machine.behaviours = CloneBehaviours(data.behaviours);
            machine.chain.AddRange(machine.behaviours);
            foreach (RuntimeAnimatorController.State s in data.states ?? new RuntimeAnimatorController.State[0])
            {
                StateNode state = new StateNode { data = s, machine = machine, name = s.name ?? "", length = s.length > 0f ? s.length : 1f };
                state.behaviours.AddRange(machine.chain);
                state.behaviours.AddRange(CloneBehaviours(s.behaviours));
                m_states[state.name] = state;
                m_states[path + "." + state.name] = state;
            }
            foreach (RuntimeAnimatorController.StateMachine sub in data.stateMachines ?? new RuntimeAnimatorController.StateMachine[0])
            {
                AddMachine(sub, machine, path + "." + sub.name);
            }
            return machine;
        }

        private List<StateMachineBehaviour> CloneBehaviours(StateMachineBehaviour[] originals)
        {
            List<StateMachineBehaviour> copies = new List<StateMachineBehaviour>();
            foreach (StateMachineBehaviour original in originals ?? new StateMachineBehaviour[0])
            {
                if (original != null)
                {
                    StateMachineBehaviour copy = Instantiate(original);
                    copies.Add(copy);
                    m_behaviours.Add(copy);
                }
            }
            return copies;
        }

        /// <summary>Reports the transition targets that name nothing, once, when the controller is built.</summary>
        private void CheckTargets()
        {
            List<RuntimeAnimatorController.Transition> all = new List<RuntimeAnimatorController.Transition>(m_controller.anyStateTransitions ?? new RuntimeAnimatorController.Transition[0]);
            List<string> defaults = new List<string>();
            CollectTransitions(m_root, all, defaults);
            foreach (string to in defaults)
            {
                if (!m_states.ContainsKey(to) && !m_machines.ContainsKey(to))
                {
                    Debug.LogError("Animator: default state '" + to + "' not found in " + m_controller.name);
                }
            }
            foreach (RuntimeAnimatorController.Transition t in all)
            {
                if (t != null && t.to != ExitName && !m_states.ContainsKey(t.to ?? "") && !m_machines.ContainsKey(t.to ?? ""))
                {
                    Debug.LogError("Animator: transition target '" + t.to + "' not found in " + m_controller.name);
                }
            }
        }

        private void CollectTransitions(MachineNode machine, List<RuntimeAnimatorController.Transition> all, List<string> defaults)
        {
            if (!string.IsNullOrEmpty(machine.data.defaultState))
            {
                defaults.Add(machine.data.defaultState);
            }
            all.AddRange(machine.data.entryTransitions ?? new RuntimeAnimatorController.Transition[0]);
            all.AddRange(machine.data.exitTransitions ?? new RuntimeAnimatorController.Transition[0]);
            foreach (RuntimeAnimatorController.State s in machine.data.states ?? new RuntimeAnimatorController.State[0])
            {
                all.AddRange(s.transitions ?? new RuntimeAnimatorController.Transition[0]);
            }
            foreach (MachineNode sub in m_machines.Values)
            {
                if (sub.parent == machine)
                {
                    CollectTransitions(sub, all, defaults);
                }
            }
        }

        #endregion

        #region routing

        /// <summary>Follows a target name from a machine: a state, a sub-state machine (through its entry) or "Exit".</summary>
        private bool Resolve(string to, MachineNode from, Route route, int depth)
        {
            if (depth > MaxRouteDepth)
            {
                Debug.LogError("Animator: transitions loop through entries and exits in " + m_controller.name);
                return false;
            }
            if (to == ExitName)
            {
                if (from.parent == null)
                {
                    return ResolveEntry(from, route, depth + 1);
                }
                route.exited.Add(from);
                foreach (RuntimeAnimatorController.Transition t in from.data.exitTransitions ?? new RuntimeAnimatorController.Transition[0])
                {
                    if (t != null && ConditionsHold(t, route.triggers))
                    {
                        return Resolve(t.to, from.parent, route, depth + 1);
                    }
                }
                return ResolveEntry(from.parent, route, depth + 1);
            }
            if (m_states.TryGetValue(to ?? "", out StateNode state))
            {
                route.target = state;
                return true;
            }
            if (m_machines.TryGetValue(to ?? "", out MachineNode machine))
            {
                route.entered.Add(machine);
                return ResolveEntry(machine, route, depth + 1);
            }
            return false;
        }

        private bool ResolveEntry(MachineNode machine, Route route, int depth)
        {
            foreach (RuntimeAnimatorController.Transition t in machine.data.entryTransitions ?? new RuntimeAnimatorController.Transition[0])
            {
                if (t != null && ConditionsHold(t, route.triggers))
                {
                    return Resolve(t.to, machine, route, depth + 1);
                }
            }
            if (!string.IsNullOrEmpty(machine.data.defaultState))
            {
                return Resolve(machine.data.defaultState, machine, route, depth + 1);
            }
            RuntimeAnimatorController.State[] states = machine.data.states;
            return states != null && states.Length > 0 && Resolve(states[0].name, machine, route, depth + 1);
        }

        private Route TryTransition(RuntimeAnimatorController.Transition t, MachineNode from)
        {
            Route route = new Route();
            if (t == null || !ConditionsHold(t, route.triggers) || !Resolve(t.to, from, route, 0))
            {
                return null;
            }
            return route;
        }

        #endregion

        #region stepping

        private void Step(float deltaTime)
        {
            if (!EnsureBuilt())
            {
                return;
            }
            if (m_pendingPlay != null)
            {
                Route play = new Route { target = m_pendingPlay };
                m_pendingPlay = null;
                Change(play, null, 0f);
                return;
            }
            if (m_current == null)
            {
                Route start = new Route();
                if (ResolveEntry(m_root, start, 0))
                {
                    Change(start, null, 0f);
                }
                return;
            }

            float dt = deltaTime * m_speed;
            m_timeInState += dt;
            if (m_transitionRemaining > 0f)
            {
                m_transitionRemaining -= dt;
            }
            if (m_transitionRemaining <= 0f && Evaluate())
            {
                return;
            }
            // While a transition runs, only the new state gets OnStateUpdate here. In Unity, the
            // source state and the destination state both get it until the transition ends.
            StateNode current = m_current;
            foreach (StateMachineBehaviour b in current.behaviours)
            {
                // Behaviours get a default AnimatorStateInfo and layer index 0, so its hash,
                // normalized time and length read as zero. Unity passes the real info of the state
                // and its layer.
                Callback(() => b.OnStateUpdate(this, new AnimatorStateInfo(), 0));
            }
        }

        /// <summary>Takes the first transition that holds: Any State first, then the current state's.</summary>
        private bool Evaluate()
        {
            foreach (RuntimeAnimatorController.Transition t in m_controller.anyStateTransitions ?? new RuntimeAnimatorController.Transition[0])
            {
                if (t == null || t.conditions == null || t.conditions.Length == 0)
                {
                    continue;
                }
                Route route = TryTransition(t, m_root);
                if (route != null && route.target != m_current)
                {
                    Change(route, AnyStateName, t.duration);
                    return true;
                }
            }
            float normalizedTime = m_timeInState / m_current.length;
            foreach (RuntimeAnimatorController.Transition t in m_current.data.transitions ?? new RuntimeAnimatorController.Transition[0])
            {
                if (t == null || (t.hasExitTime ? normalizedTime < t.exitTime : t.conditions == null || t.conditions.Length == 0))
                {
                    continue;
                }
                Route route = TryTransition(t, m_current.machine);
                if (route != null)
                {
                    Change(route, m_current.name, t.duration);
                    return true;
                }
            }
            return false;
        }

        /// <summary>Goes to the route's state: consumes its triggers, starts the transition and makes the callbacks.</summary>
        private void Change(Route route, string fromName, float duration)
        {
            foreach (ParameterValue trigger in route.triggers)
            {
                trigger.value = 0f;
            }
            StateNode old = m_current;
            m_current = route.target;
            m_timeInState = 0f;
            bool timed = old != null && fromName != null && duration > 0f;
            // The duration is always counted here in seconds of speed-scaled time. In Unity, a
            // duration is a fraction of the source state's length unless the transition has a
            // fixed duration.
            m_transitionRemaining = timed ? duration : 0f;
            m_transitionNameHash = timed ? StringToHash(fromName + " -> " + route.target.name) : 0;

            // The old state's OnStateExit comes at once, right before the new state's
            // OnStateEnter, even when the transition is timed. Unity calls the new state's
            // OnStateEnter when the transition starts and the old state's OnStateExit only when
            // the transition ends.
            if (old != null)
            {
                foreach (StateMachineBehaviour b in old.behaviours)
                {
                    Callback(() => b.OnStateExit(this, new AnimatorStateInfo(), 0));
                }
            }
            foreach (MachineNode machine in route.exited)
            {
                foreach (StateMachineBehaviour b in machine.behaviours)
                {
                    Callback(() => b.OnStateMachineExit(this, machine.pathHash));
                    Callback(() => b.OnStateMachineExit(this, machine.pathHash, new AnimatorControllerPlayable()));
                }
            }
            foreach (MachineNode machine in route.entered)
            {
                foreach (StateMachineBehaviour b in machine.behaviours)
                {
                    Callback(() => b.OnStateMachineEnter(this, machine.pathHash));
                    Callback(() => b.OnStateMachineEnter(this, machine.pathHash, new AnimatorControllerPlayable()));
                }
            }
            foreach (StateMachineBehaviour b in route.target.behaviours)
            {
                Callback(() => b.OnStateEnter(this, new AnimatorStateInfo(), 0));
            }
        }

        /// <summary>A behaviour's exception is logged and the machine goes on, as in Unity.</summary>
        private static void Callback(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        #endregion
    }
}
