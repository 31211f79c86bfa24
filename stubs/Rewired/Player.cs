// Stand-in for Rewired's Rewired.Player (the plug-in cannot be had here): action values of one player from its enabled controller maps.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public sealed class Player
    {
        private const float ButtonThreshold = 0.5f;

        private sealed class ActionState
        {
            public float value;
            public bool button;
            public bool lastButton;
        }

        private readonly int m_id;
        private readonly ControllerHelper m_controllers;
        private readonly List<ControllerMap> m_maps = new List<ControllerMap>();
        private readonly Dictionary<int, ActionState> m_states = new Dictionary<int, ActionState>();

        /// <summary>
        /// Any id becomes a player here, and only player 0 is given maps and devices. In Rewired,
        /// the players and the controllers they are given come from the Input Manager's setup.
        /// </summary>
        internal Player(int id)
        {
            m_id = id;
            m_controllers = new ControllerHelper(this);
        }

        public int id
        {
            get { return m_id; }
        }

        public ControllerHelper controllers
        {
            get { return m_controllers; }
        }

        /// <summary>Player 0 owns the keyboard, the mouse and the gamepad.</summary>
        internal bool ownsDevices
        {
            get { return m_id == 0; }
        }

        #region Actions

        public bool GetButton(int actionId)
        {
            return m_states.TryGetValue(actionId, out ActionState s) && s.button;
        }

        public bool GetButton(string actionName)
        {
            return GetButton(ReInput.GetActionId(actionName));
        }

        public bool GetButtonDown(int actionId)
        {
            return m_states.TryGetValue(actionId, out ActionState s) && s.button && !s.lastButton;
        }

        public bool GetButtonDown(string actionName)
        {
            return GetButtonDown(ReInput.GetActionId(actionName));
        }

        public float GetAxis(int actionId)
        {
            return m_states.TryGetValue(actionId, out ActionState s) ? s.value : 0f;
        }

        public float GetAxis(string actionName)
        {
            return GetAxis(ReInput.GetActionId(actionName));
        }

        #endregion

        #region Update

        /// <summary>Takes fresh copies of the manager's maps (player 0 only) and forgets the action states.</summary>
        internal void LoadMaps(InputManager manager)
        {
            m_maps.Clear();
            m_states.Clear();
            if (manager == null)
            {
                return;
            }
            foreach (InputActionData action in manager.actions)
            {
                m_states[action.id] = new ActionState();
            }
            if (ownsDevices)
            {
                // Player 0 gets a copy of every map the manager holds, and other players get none.
                // Rewired loads, for each player, the maps that player's setup names.
                m_maps.AddRange(manager.maps.Select(data => new ControllerMap(data)));
            }
        }

        /// <summary>Evaluates every action once a frame from the enabled maps of connected controllers.</summary>
        internal void UpdateActions()
        {
            Dictionary<int, float> positive = new Dictionary<int, float>();
            Dictionary<int, float> negative = new Dictionary<int, float>();
            foreach (ControllerMap map in m_maps)
            {
                Controller controller = ReInput.controllers.Get(map.controllerType);
                if (!map.enabled || controller == null || !controller.isConnected)
                {
                    continue;
                }
                foreach (ActionElementMap element in map.elementMaps)
                {
                    float v = element.Evaluate(controller);
                    Dictionary<int, float> side = v >= 0f ? positive : negative;
                    side.TryGetValue(element.actionId, out float current);
                    side[element.actionId] = Mathf.Max(current, Mathf.Abs(v));
                }
            }
            foreach (KeyValuePair<int, ActionState> pair in m_states)
            {
                positive.TryGetValue(pair.Key, out float pos);
                negative.TryGetValue(pair.Key, out float neg);
                ActionState state = pair.Value;
                state.value = pos - neg;
                state.lastButton = state.button;
                state.button = Mathf.Abs(state.value) >= ButtonThreshold;
            }
        }

        #endregion

        /// <summary>The controllers of a player and its maps.</summary>
        public sealed class ControllerHelper
        {
            private readonly Player m_player;
            private readonly MapHelper m_maps;

            internal ControllerHelper(Player player)
            {
                m_player = player;
                m_maps = new MapHelper(player);
            }

            public bool hasKeyboard
            {
                get { return m_player.ownsDevices; }
            }

            public bool hasMouse
            {
                get { return m_player.ownsDevices; }
            }

            public int joystickCount
            {
                get { return Joysticks.Count; }
            }

            public Keyboard Keyboard
            {
                get { return hasKeyboard ? ReInput.controllers.keyboard : null; }
            }

            public Mouse Mouse
            {
                get { return hasMouse ? ReInput.controllers.mouse : null; }
            }

            /// <summary>
            /// There is at most one joystick here, and only player 0 ever lists it. Rewired handles
            /// many joysticks and assigns them among the players.
            /// </summary>
            public IList<Joystick> Joysticks
            {
                get
                {
                    Joystick joystick = ReInput.controllers.joystick;
                    return (m_player.ownsDevices && joystick.isConnected ? new[] { joystick } : new Joystick[0]).ToList().AsReadOnly();
                }
            }

            public MapHelper maps
            {
                get { return m_maps; }
            }

            /// <summary>The player's controller maps.</summary>
            public sealed class MapHelper
            {
                private readonly Player m_player;

                internal MapHelper(Player player)
                {
                    m_player = player;
                }

                public IEnumerable<ControllerMap> GetAllMapsInCategory(int categoryId, ControllerType controllerType)
                {
                    return m_player.m_maps.Where(m => m.categoryId == categoryId && m.controllerType == controllerType).ToList();
                }

                public void SetMapsEnabled(bool state, int categoryId)
                {
                    SetEnabled(state, m => m.categoryId == categoryId);
                }

                public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId)
                {
                    SetEnabled(state, m => m.controllerType == controllerType && m.categoryId == categoryId);
                }

                public void SetMapsEnabled(bool state, ControllerType controllerType, int categoryId, int layoutId)
                {
                    SetEnabled(state, m => m.controllerType == controllerType && m.categoryId == categoryId && m.layoutId == layoutId);
                }

                private void SetEnabled(bool state, System.Func<ControllerMap, bool> match)
                {
                    foreach (ControllerMap map in m_player.m_maps.Where(match))
                    {
                        map.enabled = state;
                    }
                }
            }
        }
    }
}
