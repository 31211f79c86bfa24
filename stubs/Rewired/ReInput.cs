// Stand-in for Rewired's Rewired.ReInput (the plug-in cannot be had here): the entry point to players, controllers and input time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public delegate void ActiveControllerChangedDelegate(Controller controller);

    /// <summary>Ready while a Rewired InputManager is enabled; updated by the engine loop at the start of every frame.</summary>
    public static class ReInput
    {
        private static InputManager s_manager;
        private static readonly Dictionary<string, int> s_actionIds = new Dictionary<string, int>();
        private static readonly PlayerHelper s_players = new PlayerHelper();
        private static readonly ControllerHelper s_controllers = new ControllerHelper();
        private static readonly TimeHelper s_time = new TimeHelper();

        public static bool isReady
        {
            get { return s_manager != null; }
        }

        public static PlayerHelper players
        {
            get { return s_players; }
        }

        public static ControllerHelper controllers
        {
            get { return s_controllers; }
        }

        public static TimeHelper time
        {
            get { return s_time; }
        }

        #region Life cycle

        internal static void Initialize(InputManager manager)
        {
            if (s_manager != null && s_manager != manager)
            {
                Debug.LogWarning("Rewired: an InputManager is already active; " + manager.name + " is not used.");
                return;
            }
            s_manager = manager;
            s_actionIds.Clear();
            foreach (InputActionData action in manager.actions)
            {
                if (action.name != null)
                {
                    s_actionIds[action.name] = action.id;
                }
            }
            CheckMaps(manager);
            s_players.LoadMaps(manager);
        }

        internal static void Shutdown(InputManager manager)
        {
            if (s_manager != manager)
            {
                return;
            }
            s_manager = null;
            s_actionIds.Clear();
            s_players.LoadMaps(null);
            s_controllers.Clear();
        }

        /// <summary>Called by the engine loop after the devices latched this frame's state.</summary>
        internal static void UpdateInput()
        {
            if (!isReady)
            {
                return;
            }
            s_controllers.UpdateActivity(s_time.unscaledTime);
            s_players.UpdateActions();
        }

        internal static int GetActionId(string actionName)
        {
            return actionName != null && s_actionIds.TryGetValue(actionName, out int id) ? id : -1;
        }

        private static void CheckMaps(InputManager manager)
        {
            HashSet<int> ids = new HashSet<int>(manager.actions.Select(a => a.id));
            foreach (ControllerMapData map in manager.maps)
            {
                Controller controller = s_controllers.Get(map.controllerType);
                foreach (ActionElementMapData binding in map.bindings ?? new List<ActionElementMapData>())
                {
                    if (!ids.Contains(binding.actionId))
                    {
                        Debug.LogWarning("Rewired: a " + map.controllerType + " map binds unknown action id " + binding.actionId + ".");
                    }
                    if (controller == null || !controller.HasElement(binding.element))
                    {
                        Debug.LogWarning("Rewired: a " + map.controllerType + " map names unknown element '" + binding.element + "'.");
                    }
                }
            }
        }

        #endregion

        /// <summary>The players, made on first request.</summary>
        public sealed class PlayerHelper
        {
            private readonly Dictionary<int, Player> m_players = new Dictionary<int, Player>();

            /// <summary>
            /// An unknown id makes a new player with that id on its first request. Rewired only
            /// knows the players defined in its setup and returns null for any other id.
            /// </summary>
            public Player GetPlayer(int playerId)
            {
                if (!m_players.TryGetValue(playerId, out Player player))
                {
                    player = new Player(playerId);
                    player.LoadMaps(s_manager);
                    m_players[playerId] = player;
                }
                return player;
            }

            internal void LoadMaps(InputManager manager)
            {
                foreach (Player player in m_players.Values)
                {
                    player.LoadMaps(manager);
                }
            }

            internal void UpdateActions()
            {
                foreach (Player player in m_players.Values)
                {
                    player.UpdateActions();
                }
            }
        }

        /// <summary>The controllers and which of them was used last.</summary>
        public sealed class ControllerHelper
        {
            /// <summary>
            /// There is always exactly one keyboard, one mouse and one joystick object here,
            /// whether connected or not. Rewired keeps a joystick object for each joystick that is
            /// attached.
            /// </summary>
            private readonly Keyboard m_keyboard = new Keyboard();
            private readonly Mouse m_mouse = new Mouse();
            private readonly Joystick m_joystick = new Joystick();
            private readonly List<ActiveControllerChangedDelegate> m_lastActiveChanged = new List<ActiveControllerChangedDelegate>();
            private Controller m_lastActive;

            internal Keyboard keyboard
            {
                get { return m_keyboard; }
            }

            internal Mouse mouse
            {
                get { return m_mouse; }
            }

            internal Joystick joystick
            {
                get { return m_joystick; }
            }

            public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                if (callback != null)
                {
                    m_lastActiveChanged.Add(callback);
                }
            }

            public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
            {
                m_lastActiveChanged.Remove(callback);
            }

            internal Controller Get(ControllerType type)
            {
                switch (type)
                {
                    case ControllerType.Keyboard:
                        return m_keyboard;
                    case ControllerType.Mouse:
                        return m_mouse;
                    case ControllerType.Joystick:
                        return m_joystick;
                    default:
                        return null;
                }
            }

            internal void UpdateActivity(float now)
            {
                Controller[] all = { m_joystick, m_keyboard, m_mouse };
                foreach (Controller controller in all)
                {
                    controller.UpdateActivity(now);
                }
                if (m_lastActive != null && m_lastActive.GetLastTimeActive() == now)
                {
                    return;
                }
                Controller active = all.FirstOrDefault(c => c.GetLastTimeActive() == now);
                if (active == null || active == m_lastActive)
                {
                    return;
                }
                m_lastActive = active;
                foreach (ActiveControllerChangedDelegate callback in m_lastActiveChanged.ToArray())
                {
                    try
                    {
                        callback(active);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            internal void Clear()
            {
                m_lastActiveChanged.Clear();
                m_lastActive = null;
            }
        }

        /// <summary>Rewired's clock: unscaled (real) time, which is simulated here.</summary>
        public sealed class TimeHelper
        {
            public float unscaledTime
            {
                get { return Time.realtimeSinceStartup; }
            }
        }
    }
}
