/*
 * Drives the in-run HUD. A coroutine started on show refreshes the run timer, best time, stamina
 * bar, camera fatigue effect, demo countdown and reset warning every 0.05 s. Event handlers move
 * the screen through the ready, running, crashed and finished states of a run. A fading tap panel
 * carries prompts and, when interactive, turns any button press into a demo restart. Whether the
 * stamina bar shows depends on three flags: the run state, the stamina level and a debug toggle.
 * After the demo-ended event, tap panel shows and restarts are ignored.
 */
using UnityEngine;
using TMPro;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.UI.Animation;
using System.Collections;
using Pelnevia.Framework.Tween;
using Pelnevia.Framework.Helper;
using Pelnevia.Downhill.Players;
using Pelnevia.Downhill.Input;
using UnityEngine.UI;
using Pelnevia.Framework.Audio;

namespace Pelnevia.Downhill.UI.Screens
{
    public class PlayScreen : ScreenBase
    {
        [SerializeField]
        private CanvasGroup m_liveTimePanel;

        [SerializeField]
        private CanvasGroup m_tapPanel;

        [SerializeField]
        private CanvasGroup m_finishOverlayPanel;

        [SerializeField]
        private Image m_staminaBar;

        [SerializeField]
        private UIAnim m_menuButton_Slider;

        [SerializeField]
        private UIAnim m_liveTimePanel_Slider;

        [SerializeField]
        private UIAnim m_staminaBar_Slider;

        [SerializeField]
        private Gradient m_staminaColor;

        [SerializeField]
        private TextMeshProUGUI m_timePanelText;

        [SerializeField]
        private TextMeshProUGUI m_bestTimePanelText;

        private TextMeshProUGUI m_tapPanelText;

        [SerializeField]
        private TextMeshProUGUI m_resetWarning;

        [SerializeField]
        private TextMeshProUGUI m_crashCounter;

        [SerializeField]
        private Image m_logoOverlay;

        [SerializeField]
        private TextMeshProUGUI m_permanentDescription;

        [SerializeField]
        private TextMeshProUGUI m_endDemoTimerText;

        [SerializeField]
        private AudioClipGroup m_beepSound;

        /// <summary>
        /// Upper bound of the camera fatigue effect; it is reached only at zero stamina while the
        /// bar is shown.
        /// </summary>
        [SerializeField, Range(0, 1)]
        private float m_maxFatigueEffect = 0.33f;

        /// <summary>
        /// While true, every tick of UpdateScreen rewrites the reset warning countdown.
        /// </summary>
        private bool m_resetWarningActive = false;

        /// <summary>
        /// Debug toggle; when false the timer panel stays hidden and tap panel messages are
        /// blanked.
        /// </summary>
        private bool m_playUIEnabled = true;

        /// <summary>
        /// Last requested bar state. It is kept even when the debug toggle hides the bar, so
        /// toggling back can restore it.
        /// </summary>
        private bool m_staminaBarActive = false;

        /// <summary>
        /// Whether the run state lets UpdateStamina show the bar; it is set when a run starts and
        /// cleared on crash, show and hide.
        /// </summary>
        private bool m_staminaBarEnabled = false;

        private bool m_globalStaminaBarEnabled = true;

        private bool m_timerPanelActive = false;

        /// <summary>
        /// One cached instance reused by every loop of UpdateScreen.
        /// </summary>
        private WaitForSeconds m_WaitForTimerUpdate = new WaitForSeconds(0.05f);

        private IStaminaInfo m_staminaInfo;

        private bool m_tapPanelVisible = false;

        /// <summary>
        /// Only an interactive tap panel blocks raycasts and takes clicks; see SetTapPanelAlpha.
        /// </summary>
        private bool m_tapPanelInteractive = false;

        private float m_bestTime = 0f;

        /// <summary>
        /// Limits the delayed storyline update to the first arrival at the last section while this
        /// stays true.
        /// </summary>
        private bool m_firstTimeLastSectionForRun = true;

        /// <summary>
        /// Set by OnEndDemo; while true, tap panel shows and restarts return early.
        /// </summary>
        private bool m_demoEnded = false;

        protected override void OnInitialize()
        {
            // The tap panel text is not serialized, so the first child text component is used.
            m_tapPanelText = m_tapPanel.GetComponentInChildren<TextMeshProUGUI>();

            m_liveTimePanel_Slider.Initialize();
            m_menuButton_Slider.Initialize();
            m_staminaBar_Slider.Initialize();

            // The player instance must already exist when the screen is first created.
            m_staminaInfo = PlayerManager.player.instance.staminaInfo;

            m_logoOverlay.gameObject.SetActive(GameConfig.ActiveConfig.gameLogoOverlay);
            m_permanentDescription.gameObject.SetActive(GameConfig.ActiveConfig.permanentDescriptionOverlay);
        }

        protected override float OnShow()
        {
            SetTapPanelAlpha(0f);

            // Clears registrations left from an earlier show, so each handler is added only once.
            RemoveAllListeners();
            EventManager.AddListener(EventCollection.General_UnpauseReady, OnReadyToRun);
            EventManager.AddListener(EventCollection.General_OnCrash, OnCrash);
            EventManager.AddListener(EventCollection.General_OnFinish, OnFinish);

            EventManager.AddListener(EventCollection.Input_A, OnTapPanel);
            EventManager.AddListener(EventCollection.Input_Start, OnResumePaused);

            EventManager.AddListener(EventCollection.Debug_ToggleStaminaBar, OnToggleStaminaBar);
            EventManager.AddListener(EventCollection.Debug_ToggleRemainingUI, OnToggleRemainingUI);
            EventManager.AddListener(EventCollection.Debug_ToggleSpecialOverlay, OnToggleSpecialOverlay);
            EventManager.AddListener(EventCollection.General_ShowResetWarning, OnShowWarning);
            EventManager.AddListener(EventCollection.General_HideResetWarning, OnHideWarning);
            EventManager.AddListener(EventCollection.General_ResetRequested, OnHideWarning);

            EventManager.AddListener(EventCollection.KSDemo_DemoEnded, OnEndDemo);

            // Restores the any-button handler if the panel was still visible from an earlier show,
            // matching what ShowTapPanel registers.
            if(m_tapPanelVisible)
            {
                EventManager.AddListener(EventCollection.Input_AnyButton, OnTapPanel);
            }
            
            // Started by name so that StopCoroutine with the same string in OnHide can stop it.
            StartCoroutine("UpdateScreen");

            m_menuButton_Slider.PopIn(0.5f);
            m_staminaBarEnabled = false;
            SetStaminaBar(false, 0f);
            m_resetWarning.gameObject.SetActive(false);
            // On the last section the finish overlay takes the place of the timer panel.
            m_finishOverlayPanel.gameObject.SetActive(RouteManager.IsLastSection());
            if (!RouteManager.IsLastSection())
            {
                OnShowTimeDisplay();
            }

            // ScreenBase.Show waits this long, or longer if a subscreen asks, before enabling
            // input dispatchers.
            return 0.1f;
        }

        private void OnEndDemo()
        {
            m_demoEnded = true;

            if(m_tapPanelVisible)
            {
                HideTapPanel();
            }

            // Any visible tap panel is hidden first, so no restart prompt remains under the
            // demo-end overlay.
            UIManager.ShowOverlay(ResourceCollection.UI.Overlays.Types.OneMinuteDemo);
        }

        protected override float OnHide()
        {
            RemoveAllListeners();
            StopCoroutine("UpdateScreen");

            OnHideTimeDisplay();

            m_menuButton_Slider.PopOut(0.5f);
            m_staminaBarEnabled = false;
            SetStaminaBar(false, 0.5f);
            OnHideWarning();

            // Slightly longer than the 0.5 s pop-outs, so the screen is disabled only after they
            // have finished.
            return 0.51f;
        }

        private void RemoveAllListeners()
        {
            EventManager.RemoveListener(EventCollection.General_UnpauseReady, OnReadyToRun);
            EventManager.RemoveListener(EventCollection.General_OnCrash, OnCrash);
            EventManager.RemoveListener(EventCollection.General_OnFinish, OnFinish);

            EventManager.RemoveListener(EventCollection.Input_A, OnTapPanel);
            EventManager.RemoveListener(EventCollection.Input_Start, OnResumePaused);

            EventManager.RemoveListener(EventCollection.Debug_ToggleStaminaBar, OnToggleStaminaBar);
            EventManager.RemoveListener(EventCollection.Debug_ToggleRemainingUI, OnToggleRemainingUI);
            EventManager.RemoveListener(EventCollection.Debug_ToggleSpecialOverlay, OnToggleSpecialOverlay);

            EventManager.RemoveListener(EventCollection.General_ShowResetWarning, OnShowWarning);
            EventManager.RemoveListener(EventCollection.General_HideResetWarning, OnHideWarning);
            EventManager.RemoveListener(EventCollection.General_ResetRequested, OnHideWarning);

            // Removed unconditionally because ShowTapPanel may have added it at any time since the
            // show.
            EventManager.RemoveListener(EventCollection.Input_AnyButton, OnTapPanel);
        }

        private void OnReadyToRun()
        {
            // One-shot: OnRun removes this listener again, so each ready state starts at most one
            // run.
            EventManager.AddListener(EventCollection.General_ReadyToRun, OnRun);
            // m_bestTime is filled through the SetSectionBestTime callback and shown on the next
            // UpdateTime.
            HighscoreManager.CurrentRun.GetBestTimeForSection(PlayManager.track.name, SetSectionBestTime);
            UpdateTime(0f);
            // An empty, non-interactive panel is shown until the run starts.
            ShowTapPanel(string.Empty, false);
        }

        private void SetSectionBestTime(float bestTime)
        {
            m_bestTime = bestTime;
        }

        private void OnRun()
        {
            EventManager.RemoveListener(EventCollection.General_ReadyToRun, OnRun);

            if (!RouteManager.IsLastSection())
            {
                OnShowTimeDisplay();
                OnHideFinishOverlay();
            }
            else
            {
                OnHideTimeDisplay();
                OnShowFinishOverlay();

                if (m_firstTimeLastSectionForRun)
                {
                    // The storyline event fires 2 s after the first start on the last section;
                    // later starts there skip it.
                    GameTime.CallDelayed(() =>
                    {
                        EventManager.TriggerEvent(EventCollection.Meta_StoryLineUpdate);
                    },

                    2f);

                    m_firstTimeLastSectionForRun = false;
                }
            }

            // From now on UpdateStamina may show the bar once stamina drops.
            m_staminaBarEnabled = true;
            UpdateCrashCounter();
            HideTapPanel();
        }

        private void OnCrash()
        {
            m_staminaBarEnabled = false;
            SetStaminaBar(false, 0.2f);
            // Interactive, so A or any button restarts the run through OnTapPanel.
            ShowTapPanel("<#6B0>A</color> to restart", true);
            // The crash counter is refreshed 1 s after the crash, not at once.
            GameTime.CallDelayed(UpdateCrashCounter, 1);
        }

        private void OnFinish()
        {
            ShowTapPanel(string.Empty, true);
            UpdateCrashCounter();
        }

        private void OnResumePaused()
        {
            if (m_tapPanelVisible)
            {
                // Re-shows the panel with its stored text and interactivity after unpausing.
                ShowTapPanel();
            }

            m_staminaBarEnabled = true;
        }

        private void OnTapPanel()
        {
            if(m_demoEnded)
            {
                return;
            }

            // Input_A reaches this handler for the whole time the screen is shown, whether or not
            // the panel is visible.
            EventManager.TriggerEvent(EventCollection.General_DemoRestart);
            HideTapPanel();
        }

        private void OnShowWarning()
        {
            m_resetWarningActive = true;
            m_resetWarning.gameObject.SetActive(true);
            UpdateResetTimeout();
        }

        private void OnHideWarning()
        {
            m_resetWarningActive = false;
            m_resetWarning.gameObject.SetActive(false);
        }

        private void UpdateTimeDisplay()
        {
            if (m_timerPanelActive && m_playUIEnabled)
                m_liveTimePanel_Slider.PopIn(0.5f);
            else
                m_liveTimePanel_Slider.PopOut(0);
        }

        private void OnShowTimeDisplay()
        {
            m_timerPanelActive = true;
            UpdateTimeDisplay();
        }

        private void OnHideTimeDisplay()
        {
            m_timerPanelActive = false;
            UpdateTimeDisplay();
        }

        private void OnToggleStaminaBar()
        {
            m_globalStaminaBarEnabled = !m_globalStaminaBarEnabled;
            // Re-applies the stored bar state under the new toggle almost at once.
            SetStaminaBar(m_staminaBarActive, 0.01f);
        }

        private void OnToggleRemainingUI()
        {
            m_playUIEnabled = !m_playUIEnabled;
            UpdateTimeDisplay();
        }

        private void OnToggleSpecialOverlay()
        {
            // Only overlays enabled in the config can be toggled, so disabled ones stay off.
            if (GameConfig.ActiveConfig.gameLogoOverlay)
            {
                m_logoOverlay.gameObject.SetActive(!m_logoOverlay.gameObject.activeSelf);
            }

            if (GameConfig.ActiveConfig.permanentDescriptionOverlay)
            {
                m_permanentDescription.gameObject.SetActive(!m_permanentDescription.gameObject.activeSelf);
            }
        }

        private void OnShowFinishOverlay()
        {
            m_finishOverlayPanel.gameObject.SetActive(true);
        }

        private void OnHideFinishOverlay()
        {
            m_finishOverlayPanel.gameObject.SetActive(false);
        }

        private void SetStaminaBar(bool activate, float time)
        {
            m_staminaBarActive = activate;

            // The requested state is stored first, so the debug toggle can hide the bar without
            // losing it.
            if (activate && m_globalStaminaBarEnabled)
                m_staminaBar_Slider.PopIn(time);
            else
                m_staminaBar_Slider.PopOut(time);
        }

        private void ShowTapPanel()
        {
            if (m_demoEnded)
            {
                return;
            }

            // Reuses the current text, which stays empty if it was blanked while the play UI was
            // toggled off.
            ShowTapPanel(m_tapPanelText.text, m_tapPanelInteractive);
        }

        private void ShowTapPanel(string message, bool tapPanelInteractive)
        {
            if (m_demoEnded)
            {
                return;
            }

            m_tapPanelInteractive = tapPanelInteractive;
            // With the play UI toggled off, the panel still fades in but shows no text.
            m_tapPanelText.text = m_playUIEnabled ? message : string.Empty;
            TweenController.StartTween(0f, 1f, 0.25f, SetTapPanelAlpha);
            m_tapPanelVisible = true;
            // Removing before adding keeps a single any-button registration when the panel is
            // shown again while already visible.
            EventManager.RemoveListener(EventCollection.Input_AnyButton, OnTapPanel);
            EventManager.AddListener(EventCollection.Input_AnyButton, OnTapPanel);
        }

        private void HideTapPanel()
        {
            TweenController.StartTween(1f, 0f, 0.25f, SetTapPanelAlpha);
            m_tapPanelVisible = false;
            EventManager.RemoveListener(EventCollection.Input_AnyButton, OnTapPanel);
        }

        private void SetTapPanelAlpha(float alpha)
        {
            m_tapPanel.alpha = alpha;

            // Input is cut once alpha falls to 0.1, so a panel fading out over 0.25 s stops taking
            // clicks before it is fully transparent.
            bool useTapPanel = alpha > 0.1f;
            m_tapPanel.blocksRaycasts = (useTapPanel && m_tapPanelInteractive);
            m_tapPanel.interactable = (useTapPanel && m_tapPanelInteractive);
        }

        private IEnumerator UpdateScreen()
        {
            while (true)
            {
                UpdateTime();
                UpdateStamina();
                UpdateDemoTimer();

                if (m_resetWarningActive)
                    UpdateResetTimeout();

                // Each loop runs every 0.05 s of scaled time, so the readouts update about 20
                // times per second.
                yield return m_WaitForTimerUpdate;
            }
        }

        /// <summary>
        /// Starts at 9999 so that UpdateDemoTimer normally sees a changed value on its first call.
        /// </summary>
        private int lastTime = 9999;

        private void UpdateTime()
        {
            UpdateTime(GameTime.timerTime);
        }

        private void UpdateTime(float time)
        {
            m_timePanelText.text = time.ToString("0.0");
            // Best times above 9999 show as a dash; otherwise one decimal is shown, so 12.34
            // becomes "12.3".
            m_bestTimePanelText.text = m_bestTime > 9999f ? "-" : m_bestTime.ToString("0.0");
        }

        private void UpdateStamina()
        {
            float value = m_staminaInfo.CurrentStamina;

            // Shows the bar at stamina 0.99 or below, but only while a run allows it. Hiding above
            // 0.99 ignores that flag, so a full bar always pops out.
            if (m_staminaBarEnabled && value <= 0.99f && !m_staminaBarActive)
            {
                SetStaminaBar(true, 0.25f);
            }
            else if (value > 0.99f && m_staminaBarActive)
            {
                SetStaminaBar(false, 0.25f);
            }

            m_staminaBar.fillAmount = value;
            m_staminaBar.color = m_staminaColor.Evaluate(m_staminaInfo.CurrentStamina);
            // The effect scales with lost stamina: with the default maximum of 0.33 and stamina
            // 0.4 it is 0.33 × 0.6 = 0.198, and 0 whenever the bar is hidden.
            CameraManager.playCamera.FatiqueFX(m_staminaBarActive ? (m_maxFatigueEffect - (m_maxFatigueEffect * value)) : 0f);
        }

        private void UpdateResetTimeout()
        {
            m_resetWarning.text = "Reset demo in " + IdleTimeout.RemainingTime.Int2String(1);
        }

        private void UpdateCrashCounter()
        {
        }

        private void UpdateDemoTimer()
        {
            // Taking 0.1 off before rounding up makes each second tick 0.1 s early: 3.05 s left
            // gives 3, and 3.15 s left gives 4.
            int time = Mathf.CeilToInt(KSDemo.GetTimeRemaining() - 0.1f);
            if( lastTime != time )
            {
                if(time < 4)
                {
                    // Beeps once per change for counts below 4. The two values passed are 0.25 and
                    // 0 at 3, 0.75 and 0 at 1, and 1 and 1 at 0.
                    SoundFXPlayer.PlayOnce(m_beepSound, 1f - (((float)time) * 0.25f), Mathf.Clamp01(1f - ((float)time)));
                }

                lastTime = time;
            }

            // The "00" format pads the count, so 7 shows as "0:07". Counts above 3 use one colour
            // and 3 or below another.
            m_endDemoTimerText.text = ( time > 3 )? "<color=#E9AC4FFF>TIME REMAINING 0:" + time.ToString("00</color>"): "<color=#E91204FF>TIME REMAINING 0:"+time.ToString("00</color>");
        }
    }
}
