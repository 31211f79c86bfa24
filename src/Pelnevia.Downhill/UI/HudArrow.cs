/*
 * Shows a 3D arrow that follows the player and mirrors steering and acceleration input while
 * gameplay runs. Gameplay start and stop events start and end a per-frame coroutine. A chat-driven
 * toggle turns the arrow on and off. While it is enabled, the arrow is visible only when the
 * vehicle is player-controlled and the user is active. It eases toward the current input, drives
 * the animator's turn and speed parameters and tints the material from a gradient.
 */
using Pelnevia.Downhill.Vehicle.Controller;
using System.Collections;
using UnityEngine;
using Pelnevia.Downhill.Input;
using Pelnevia.Framework.Constraints;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.UI
{
    [RequiresVehicleControllerInjection]
    public class HudArrow : MonoBehaviour
    {
        [SerializeField]
        private Gradient m_accelerationColor;

        /// <summary>
        /// Starts true, so the arrow stays hidden until the first ON_CHATTER_TOGGLE_ARROW event
        /// flips it.
        /// </summary>
        private bool m_globalDisable = true;
        [SerializeField]
        private float m_steerScale = 1f;
        [SerializeField]
        private float m_accelerationScale = 1f;

        // responsiveness of the hud arrow  (lower means, less movement)
        [SerializeField]
        private float m_responsiveness = 4f;

        private Animator m_animator;
        private Renderer m_meshRenderer;
        private Material m_arrowMaterial;

        private ParentConstraint m_parentConstraint;
        private InputMethod m_inputMethod;

        // animator parameter ids
        private int m_turnID;
        private int m_speedID;

        private float m_softTurn;
        private float m_softSpeed;

        private bool m_active;
        private bool m_gameRunning;

        // players
        private IVehicleState m_currentState;
        private IVehicleInput m_currentInput;

        private void Awake()
        {
            // Detached so that the ParentConstraint driven in OnStartGameplay, not the scene
            // hierarchy, makes it follow the player.
            transform.parent = null;
        }

        private void OnEnable()
        {
            EventManager.AddListener(EventCollection.START_GAMEPLAY, OnStartGameplay);
            EventManager.AddListener(EventCollection.STOP_GAMEPLAY, OnStopGameplay);
            EventManager.AddListener(EventCollection.ON_CHATTER_TOGGLE_ARROW, OnToggleArrow);
        }

        private void OnDisable()
        {
            EventManager.RemoveListener(EventCollection.START_GAMEPLAY, OnStartGameplay);
            EventManager.RemoveListener(EventCollection.STOP_GAMEPLAY, OnStopGameplay);
            EventManager.RemoveListener(EventCollection.ON_CHATTER_TOGGLE_ARROW, OnToggleArrow);
        }

        private void Start()
        {
            m_animator = GetComponent<Animator>();
            m_meshRenderer = GetComponentInChildren<Renderer>();
            m_speedID = Animator.StringToHash("speed");
            m_turnID = Animator.StringToHash("turn");
            m_arrowMaterial = m_meshRenderer.material;
            m_parentConstraint = gameObject.GetComponent<ParentConstraint>(true);

            m_meshRenderer.enabled = false;
            m_animator.Play("Blend Tree");

            LogState();
        }

        private void OnStartGameplay()
        {
            m_gameRunning = true;

            // Both casts use the same controller; RunningLoop reads input values through one
            // interface and PlayerControlled through the other.
            m_currentInput = (PlayerManager.player.instance.vehicleController as IVehicleInput);
            m_currentState = (PlayerManager.player.instance.vehicleController as IVehicleState);

            m_parentConstraint.SetDriver(PlayerManager.player.instance.playerTransform, false, false, true, false);

            StartCoroutine("RunningLoop");
        }

        private void OnStopGameplay()
        {
            m_gameRunning = false;
        }

        private void OnToggleArrow()
        {
            m_globalDisable = !m_globalDisable;


            LogState();
        }

        private void LogState()
        {
            DebuggingOutput.AddOutput("ui_hudarrow", "UI [T]: Input arrow " + (m_globalDisable ? "disabled" : "enabled"));
        }

        private IEnumerator RunningLoop()
        {
            m_inputMethod = InputManager.input;

            // Holds the disable state last applied to the renderer, so disabling hides the arrow
            // once instead of on every frame.
            bool oldGlobalDisable = m_globalDisable;

            while (m_gameRunning)
            {
                if (m_globalDisable)
                {
                    if (oldGlobalDisable != m_globalDisable)
                    {
                        m_meshRenderer.enabled = false;
                        m_active = false;
                        oldGlobalDisable = true;
                    }
                }
                else if (m_currentState.PlayerControlled && m_inputMethod.IsUserActive)
                {
                    // On becoming visible, the smoothed values snap to the current input so the
                    // arrow does not animate in from stale values.
                    if (!m_active)
                    {
                        m_meshRenderer.enabled = true;
                        m_softTurn = m_currentInput.InputSteer * m_steerScale;
                        m_softSpeed = m_currentInput.InputAccelerate * m_accelerationScale;
                        m_active = true;
                        oldGlobalDisable = false;
                    }

                    // Each frame closes deltaTime*responsiveness of the gap; at 60 fps that is
                    // 0.0167*4 ≈ 0.067, about 7%.
                    m_softSpeed = Mathf.Lerp(m_softSpeed, m_currentInput.InputAccelerate * m_accelerationScale, Time.deltaTime * m_responsiveness);
                    m_softTurn = Mathf.Lerp(m_softTurn, m_currentInput.InputSteer * m_steerScale, Time.deltaTime * m_responsiveness);
                    // The 0.5 offset makes a smoothed speed of 0 sample the middle of the
                    // gradient.
                    m_arrowMaterial.color = m_accelerationColor.Evaluate(m_softSpeed + 0.5f);
                    m_animator.SetFloat(m_turnID, m_softTurn);
                    m_animator.SetFloat(m_speedID, m_softSpeed);
                }
                else if (m_active)
                {
                    m_meshRenderer.enabled = false;
                    m_active = false;
                }
                yield return null;
            }
            // Reached once STOP_GAMEPLAY clears m_gameRunning, leaving the arrow hidden until the
            // next start.
            m_meshRenderer.enabled = false;
            m_active = false;
        }
    }
}
