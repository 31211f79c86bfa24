/*
 * Keeps one InputMethod per player ID, created lazily from a prefab chosen by the current
 * InputType the first time that player's input is asked for. Switching type, from the debug keys
 * or the Setting_ButtonLayout event, destroys every InputMethod, and later lookups rebuild them
 * with the new type. At start-up a coroutine instantiates the Rewired input manager prefab, waits
 * for a UI EventSystem and attaches a Rewired UI input module. The Update shortcuts fire cheat
 * events, and they are muted while the text-mode events have switched text mode on.
 */
using Pelnevia.Downhill.Input;
using Pelnevia.Framework.EventSystem;
using Rewired.Integration.UnityUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelnevia.Downhill
{
    public class InputManager : Managers.Manager<InputManager>
    {
        public enum InputType
        {
            TouchOrMouse,
            Controller,
            Debug,
            Adaptive
        }
        private InputType m_currentInputType;
        /// <summary>
        /// Holds the created InputMethods, while the dictionary below maps each player ID to an
        /// index in this list. Entries are only ever appended or cleared all at once, so stored
        /// indices stay valid.
        /// </summary>
        private System.Collections.Generic.List<InputMethod> m_inputMethod;
        private System.Collections.Generic.Dictionary<int, int> m_playerIDToInputMethod;

        private bool m_hapticFeedback = true;
        private GameObject m_rewiredInputManager;

        private bool m_initialized = false;

        private bool m_textModeOverride = false;

        /// <summary>
        /// Player 0's input; reading it creates that InputMethod if none exists yet.
        /// </summary>
        public static InputMethod input
        {
            get { return Instance.GetOrCreateInput(0); }
        }

        public static InputType inputType
        {
            get { return Instance.m_currentInputType; }
        }

        public static InputMethod GetInput(int playerID)
        {
            return Instance.GetOrCreateInput(playerID);
        }

        public static void Reboot()
        {
            // Destroying the GameObject runs OnDisable and OnDestroy, which tear down the Rewired
            // object and the event listeners.
            Destroy(Instance.gameObject);
        }

        void Update()
        {
            // Shortcuts are ignored while text entry is active, so typed letters don't trigger
            // cheats, and also when the config turns them off.
            if (m_textModeOverride || !GameConfig.ActiveConfig.uiConfigShortkeysEnabled)
            {
                return;
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.T))
            {
                EventManager.TriggerEvent(EventCollection.Cheat_SpawnTot);
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.Z))
            {
                EventManager.TriggerEvent(EventCollection.Cheat_SpawnZorbs);
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.U))
            {
                EventManager.TriggerEvent(EventCollection.Cheat_SpawnSilex);
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.R))
            {
                // Flips the haptic setting and applies it to player 0's input only.
                m_hapticFeedback = !m_hapticFeedback;
                input.SetHapticFeedbackActive(m_hapticFeedback);
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.O))
            {
                EventManager.TriggerEvent(EventCollection.Cheat_DistributePointsDefault);
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.P))
            {
                EventManager.TriggerEvent(EventCollection.Cheat_DistributePointsHighAirRes);
            }
            if ((UnityEngine.Input.GetKey(KeyCode.LeftControl) || UnityEngine.Input.GetKey(KeyCode.RightControl)) && UnityEngine.Input.GetKeyDown(KeyCode.I))
            {
                SwitchToNextInputMethod();
            }
            
        }

        void OnDisable()
        {
            Destroy(m_rewiredInputManager);
        }

        void OnDestroy()
        {
            // Removes exactly the three listeners Initialize adds, so the destroyed manager stops
            // receiving those events.
            EventManager.RemoveListener(EventCollection.Setting_ButtonLayout, SwitchToNextInputMethod);
            EventManager.RemoveListener(EventCollection.RequestEnterTextMode, EnterTextMode);
            EventManager.RemoveListener(EventCollection.RequestExitTextMode, ExitTextMode);
        }

        protected override void Initialize()
        {
            m_inputMethod = new System.Collections.Generic.List<InputMethod>();
            m_playerIDToInputMethod = new System.Collections.Generic.Dictionary<int, int>();
            // Adaptive is the starting type, so the first InputMethod created comes from the
            // Adaptive prefab.
            m_currentInputType = InputType.Adaptive;

            StartCoroutine(LoadRewiredInputManager());

            EventManager.AddListener(EventCollection.Setting_ButtonLayout, SwitchToNextInputMethod);
            EventManager.AddListener(EventCollection.RequestEnterTextMode, EnterTextMode);
            EventManager.AddListener(EventCollection.RequestExitTextMode, ExitTextMode);

            m_initialized = true;
        }

        void EnterTextMode()
        {
            m_textModeOverride = true;
        }

        void ExitTextMode()
        {
            m_textModeOverride = false;
        }

        System.Collections.IEnumerator LoadRewiredInputManager()
        {
            // The Rewired prefab is instantiated right away, before the loop below, which may wait
            // several frames.
            GameObject rwim = Resources.Load<GameObject>(ResourceCollection.Input.RewiredInputManager);
            m_rewiredInputManager = Instantiate(rwim);

            EventSystem eventSystem = null;
            // Polls once per frame until some object in the scene has an EventSystem, since the UI
            // module can only be attached to one.
            while (eventSystem == null)
            {
                eventSystem = GameObject.FindObjectOfType<EventSystem>();
                yield return null;
            }

            RewiredStandaloneInputModule inputModule = eventSystem.gameObject.AddComponent<RewiredStandaloneInputModule>();

            // These strings must match action names defined in the Rewired setup; a one-second
            // repeatDelay holds back repeated navigation while an axis or button stays held.
            inputModule.submitButton = "UI_Submit";
            inputModule.cancelButton = "UI_Cancel";
            inputModule.horizontalAxis = "UI_Horizontal";
            inputModule.verticalAxis = "UI_Vertical";
            inputModule.repeatDelay = 1.0f;
        }


        InputMethod GetOrCreateInput(int playerID)
        {
            int inputMethodIndex = 0;
            if(m_playerIDToInputMethod.TryGetValue(playerID, out inputMethodIndex))
            {
                return m_inputMethod[inputMethodIndex];
            }
            else
            {
                // Unknown players get a new InputMethod of the current type, so the first access
                // for any ID has the side effects of AddInputMethod.
                return AddInputMethod(m_currentInputType, playerID);
            }
        }

        InputMethod AddInputMethod(InputType inputType, int playerID)
        {
            string prefab = null;

            switch (inputType)
            {
                case InputType.TouchOrMouse:
                    prefab = ResourceCollection.Input.UI;
                    break;
                case InputType.Controller:
                    prefab = ResourceCollection.Input.Controller;
                    break;
                case InputType.Debug:
                    prefab = ResourceCollection.Input.Debug;
                    break;
                case InputType.Adaptive:
                    prefab = ResourceCollection.Input.Adaptive;
                    break;
                // Types without a prefab case only log here; prefab then stays null.
                default:
                    Framework.Console.LogError("Unsupported input method in InputManager: " + inputType.ToString());
                    break;
            }

            GameObject inputMethod = Instantiate(Resources.Load<GameObject>(prefab));
            InputMethod im = inputMethod.GetComponent<InputMethod>();
            im.Initialize(playerID);
            m_inputMethod.Add(im);
            // Dictionary.Add throws on a player ID that is already present; GetOrCreateInput only
            // calls this after a failed lookup.
            m_playerIDToInputMethod.Add(playerID, m_inputMethod.Count - 1);
            // The created type becomes current and is written to the saved settings, and listeners
            // are told via InputMethodChanged.
            m_currentInputType = inputType;

            SaveGame.SaveManager.Settings.Current.input_Mode = m_currentInputType;
            EventManager.TriggerEvent(EventCollection.InputMethodChanged);

            return im;
        }

        void RemoveAllInputs()
        {
            for(int i = 0; i < m_inputMethod.Count; ++i)
            {
                m_inputMethod[i].Destroy();
            }

            // Clearing both collections makes every later lookup miss, so each player's input is
            // rebuilt with whatever type is current then.
            m_inputMethod.Clear();
            m_playerIDToInputMethod.Clear();
        }

        void SwitchToNextInputMethod()
        {
            // Toggles between TouchOrMouse and Controller, with Adaptive moving to TouchOrMouse;
            // Debug has no case and stays Debug.
            switch (m_currentInputType)
            {
                case InputType.Adaptive:
                case InputType.Controller:
                    m_currentInputType = InputType.TouchOrMouse;
                    break;
                case InputType.TouchOrMouse:
                    m_currentInputType = InputType.Controller;
                    break;
            }
            SaveGame.SaveManager.Settings.Current.input_Mode = m_currentInputType;
            // New inputs are not created here; they appear when input or GetInput is next called.
            RemoveAllInputs();

            Framework.Console.LogDebug(Framework.ConsoleCategory.Input, "Switched input mode to: {0}", m_currentInputType.ToString());

            EventManager.TriggerEvent(EventCollection.SettingsChanged);
            // ReferenceCrosshair is raised through a delayed call rather than immediately after
            // SettingsChanged.
            Framework.GameTime.CallDelayed(
                () => { EventManager.TriggerEvent(EventCollection.ReferenceCrosshair); }, 1);
        }
    }
}
