/*
 * Runs one downhill play session: the session-start event shows a loading screen, sets up the
 * players, loads the route's sections as additive scenes and hooks up listeners for crash, section
 * finish, restart, pause and feedback events. Sections live in three slots (previous, current,
 * next); LoadSection keeps any loaded scene whose name matches a new slot, unloads the rest, then
 * OnTrackLoaded initializes the tracks, places the players and fires the ready and start events.
 * Finishing a section either loads the next one as a continued run or stops and waits for a
 * restart input that ends the session. Handlers add and remove each other's listeners, so the
 * registered listeners form the play state. EndPlaySession removes the play-time listeners,
 * unloads scenes at end of frame and re-arms the session-start listener.
 */
#region

using System.Collections;
using System.Collections.Generic;
using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.Scoring;
using Pelnevia.Downhill.Tracks;
using Pelnevia.Downhill.UI.Screens;
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

namespace Pelnevia.Downhill
{
    public class PlayManager : Manager<PlayManager>
    {
        #region member initialization

        private bool m_restartSameTrack = true;
        private PlayScreen m_playScreen;

        /// <summary>
        /// Three slots for the loaded section scenes, rebuilt together by LoadSection and tagged
        /// with sequence -1, 0 and 1. A default SceneInfo (empty name, invalid scene, null track)
        /// marks an empty slot.
        /// </summary>
        private SceneInfo m_currentScene;
        private SceneInfo m_previousScene;
        private SceneInfo m_nextScene;

        private bool m_running;
        /// <summary>
        /// Cleared when LoadSection begins and set by Crash, so OnTrackLoaded can skip the ready
        /// and start events when a crash arrived while the section was loading.
        /// </summary>
        private bool m_crashDuringLoading;

        /// <summary>
        /// Transition timing taken from the finish line of the section just completed;
        /// OnTrackLoaded hands it to the new current track on continued or restarted loads and uses
        /// TransitionTimes.Zero otherwise.
        /// </summary>
        private TransitionTimes m_lastTransition;

        private List<int> m_activePlayers;

        /// <summary>
        /// Created anew in each StartPlaySession; Crash, FinishSection and ManualRestartSection
        /// write to it, so they expect a session to have started.
        /// </summary>
        private SectionRun m_sectionRunStatistics;
        
        /// <summary>
        /// Remembers whether game time was running when the feedback UI opened, so closing it
        /// resumes time only if it had been running.
        /// </summary>
        private bool m_gameTimeStatePreFeedbackUI = false;

        #endregion

        #region properties

        /// <summary>
        /// Accesses the current track in the PlayManager
        /// </summary>
        public static Track track
        {
            // Reads the current slot, so it is null before the first section load and after a
            // session ends; during a section change it still returns the old track until
            // LoadSection swaps the slots.
            get { return Instance.m_currentScene.track; }
        }

        #endregion

        #region static functions

        /// <summary>
        /// Marks a player as Active in this run of the game
        /// </summary>
        /// <param name="playerID">The player ID to change</param>
        public static void PlayerActivate(int playerID)
        {
            Instance.SetPlayerActive(playerID, true);
        }

        /// <summary>
        /// Marks a player as Deactive in this run of the game (if the player is not active in the first place)
        /// </summary>
        /// <param name="playerID">the player ID to change</param>
        public static void PlayerDeactive(int playerID)
        {
            Instance.SetPlayerActive(playerID, false);
        }

        public static SectionRun SectionRunStatistics
        {
            get { return Instance.m_sectionRunStatistics; }
        }

        /// <summary>
        /// Marks a player as Active or Deactive in this run of the game
        /// </summary>
        /// <param name="playerID">the player ID to change</param>
        /// <param name="active">true to set the player to active, or false to set them to Deactive.</param>
        private void SetPlayerActive(int playerID, bool active)
        {
            // The Contains checks keep the list free of duplicates; activating an already active
            // player or deactivating an absent one does nothing and logs nothing.
            if (active)
            {
                if (!m_activePlayers.Contains(playerID))
                {
                    Console.LogMessage("Player " + playerID + " joined!");
                    m_activePlayers.Add(playerID);
                }
            }
            else
            {
                if (m_activePlayers.Contains(playerID))
                {
                    Console.LogMessage("Player " + playerID + " left!");
                    m_activePlayers.Remove(playerID);
                }
            }
        }

        #endregion

        /// <summary>
        /// Only session start and application quit are hooked up here; everything that depends on a
        /// running play session is registered in StartPlaySession.
        /// </summary>
        protected override void Initialize()
        {
            m_activePlayers = new List<int>();
            EventManager.AddListener(Events.PlaySession.Start, StartPlaySession);
            EventManager.AddListener(Events.Application.Quit, QuitApplication);

            m_running = false;

            //Firstplayer is automatically added. Marking as deactivate is optional
            PlayerActivate(0);
        }

        private void QuitApplication()
        {
            UnityEngine.Application.Quit();
        }

        #region initialization and preparation before the track

        /// <summary>
        /// Called by outside world once to access PlayManager and PlayerTeams
        /// </summary>
        private void StartPlaySession()
        {
            // Removed at once so a repeated start event during a session does nothing;
            // EndPlaySessionAtEndOfFrame adds it back once the scenes are unloaded.
            EventManager.RemoveListener(Events.PlaySession.Start, StartPlaySession);

            // Empty slots make LoadSection treat this as a first load, so every needed section
            // scene is loaded.
            m_previousScene = new SceneInfo();
            m_currentScene = new SceneInfo();
            m_nextScene = new SceneInfo();

            //to stop player's movement from the very first frame
            ScreenBase.CreateOrShow<LoadingScreen>();

            PlayerManager.InitializePlayMode(m_activePlayers); //campaign-mode or quick play-mode
            // Players stay hidden until OnTrackLoaded shows them after the first section has
            // loaded.
            PlayerManager.HidePlayers();

            // Neither continued nor a restart, so the score counter start event fires and
            // LoadSection starts as a coroutine that finishes in a later frame.
            PrepareRun(false,false);

            HighscoreManager.StartRun(RouteManager.GetCurrentRoute().RouteName);
            // Created after PrepareRun but still in time: LoadSection yields a frame before
            // anything else, so this object exists before OnTrackLoaded calls StartNewSection on
            // it.
            m_sectionRunStatistics = new SectionRun();

            // Set inverse random tile distance for random tile shader in 0..1
            Shader.SetGlobalFloat("_InvRandomTileDistance", 1f / Mathf.Min(TrackTerrainHelper.GetTerrainLength(TerrainSize.Tiny_50m_1x1), TrackTerrainHelper.GetTerrainWidth(TerrainSize.Tiny_50m_1x1)));/*length+width*/

            m_restartSameTrack = false;
            m_crashDuringLoading = false;

            // These play-time listeners exist only between session start and session end, so
            // crash, finish, restart and feedback events outside a session are ignored.
            EventManager.AddListener(Events.PlaySession.End, EndPlaySession); // called when leaving PlayScreen for another screen (if we use same track in a new run without going to the Play Screen, this should stay!)
            EventManager.AddListener(Events.Play.Crash, Crash);
            EventManager.AddListener(Events.Race.FinishSection, FinishSection);
            EventManager.AddListener(Events.Input.RestartSection, ManualRestartSection);
            EventManager.AddListener(Events.Application.OpenFeedbackUI, OnFeedbackUIOpened);
        }

        /// <summary>
        /// Also removes listeners that only exist in certain states (pause, resume, end of last
        /// section, waiting for Run), since the session can end from any of those states.
        /// </summary>
        private void EndPlaySession()
        {
            EventManager.RemoveListener(Events.PlaySession.End, EndPlaySession);
            EventManager.RemoveListener(Events.Application.OpenMainMenu, OnPause);
            EventManager.RemoveListener(Events.Application.CloseMainMenu, OnResumeFromPause);
            EventManager.RemoveListener(Events.Input.RestartSection, ManualRestartSection);
            EventManager.RemoveListener(Events.Input.RestartLevel, OnEndLastSection);
            EventManager.RemoveListener(Events.Play.Start, Run);
            EventManager.RemoveListener(Events.Play.Crash, Crash);
            EventManager.RemoveListener(Events.Race.FinishSection, FinishSection);
            EventManager.RemoveListener(Events.Application.OpenFeedbackUI, OnFeedbackUIOpened);
            EventManager.RemoveListener(Events.Application.CloseFeedbackUI, OnFeedbackUIClosed);

            ScreenBase.Hide<LoadingScreen>();
            ScreenBase.Hide<PlayScreen>();
            ScreenBase.Hide<PauseScreen>(); //In Endplaysession! Switching to ChallengeMode in Highscorescreen result in crash

            StopCoroutine("UpdateTimer");
            // Scene unloading and player teardown are deferred to the end of the frame by the
            // coroutine below.
            StartCoroutine(EndPlaySessionAtEndOfFrame());
        }

        /// <summary>
        /// Game time is paused before the wait so nothing advances while the screens close; the
        /// slots are cleared only after UnloadAllSections, which still needs their scenes.
        /// </summary>
        private IEnumerator EndPlaySessionAtEndOfFrame()
        {
            GameTime.Pause();
            yield return new WaitForEndOfFrame();

            UnloadAllSections();

            PlayerManager.EndPlayMode();

            EventManager.AddListener(Events.PlaySession.Start, StartPlaySession);

            m_previousScene = new SceneInfo();
            m_currentScene = new SceneInfo();
            m_nextScene = new SceneInfo();
        }

        /// <summary>
        /// Records the abandoned attempt with the current timer, travel distance and boost
        /// percentage before the section is reloaded.
        /// </summary>
        private void ManualRestartSection()
        {
            var vehicleStatistics = PlayerManager.player.instance.vehicleController as IVehicleStatistics;
            m_sectionRunStatistics.ResetPlayer(GameTime.timerTime, vehicleStatistics.TravelDistance, vehicleStatistics.BoostPercentage);
            RestartSection();
        }

        /// <summary>
        /// When the route's current section is still the loaded scene, the reload happens behind
        /// the play screen; otherwise the play screen is swapped for the loading screen during the
        /// scene change.
        /// </summary>
        private void RestartSection()
        {
            bool restart = m_currentScene.name == RouteManager.GetCurrentSectionScene();
            if(!restart)
            {
                ScreenBase.Hide<PlayScreen>();
                ScreenBase.CreateOrShow<LoadingScreen>();
            }
            PrepareRun(false,true);
        }

        /// <summary>
        /// Shared entry for the first load, restarts and moving on to the next section; it re-arms
        /// the pause and highscore listeners and starts LoadSection.
        /// </summary>
        private void PrepareRun(bool isNextLevel, bool isRestart)
        {
            if(!isNextLevel)
            {
                // Continued runs keep the running score counter, so the counter start event fires
                // only for fresh starts and restarts.
                EventManager.TriggerEvent(Events.Score.StartCounter);
            }

            // The restart listener added by Crash is dropped here, so one crash allows one
            // RestartLevel restart.
            EventManager.RemoveListener(Events.Input.RestartLevel, RestartSection);

            m_restartSameTrack = false;

            // Removing before adding keeps a single OnPause registration however often PrepareRun
            // runs, and re-arms it after OnPause removed it.
            EventManager.RemoveListener(Events.Application.OpenMainMenu, OnPause);
            EventManager.AddListener(Events.Application.OpenMainMenu, OnPause);

            AddHighscoreMenuListener();

            // Stays false until the Play.Start event reaches Run.
            m_running = false;

            StartCoroutine(LoadSection(isNextLevel,isRestart));
        }

        /// <summary>
        /// Keeps already-loaded scenes that still fit one of the three new slots, loads the missing
        /// ones, positions the neighbours relative to the current track and then calls
        /// OnTrackLoaded in the same frame as the last load.
        /// </summary>
        private IEnumerator LoadSection(bool isNextLevel, bool isRestart)
        {
            m_crashDuringLoading = false;

            yield return null;//Wait for ScreenBase.CreateOrShow game launched in StartPlaySession when closing Main Menu. StartCoroutine was there too.

            // An invalid scene in the current slot means nothing is loaded yet, so the slots are
            // rebuilt even if the names would match.
            bool nothingLoadedBefore = !m_currentScene.scene.IsValid();
            string newCurrentSceneName = RouteManager.GetCurrentSectionScene();
            string newPreviousSceneName = RouteManager.GetPreviousSectionScene();
            string newNextSceneName = RouteManager.GetNextSectionScene();
            // When the current section is unchanged and already loaded, as on a restart of the
            // same section, the whole block is skipped and only the light, camera and
            // OnTrackLoaded steps run.
            if(nothingLoadedBefore || newCurrentSceneName != m_currentScene.name)
            {
                // The has flags describe the old slots, the load flags the new route positions; an
                // empty name means no section there.
                bool hasPrevious = !string.IsNullOrEmpty(m_previousScene.name);
                bool hasCurrent = !string.IsNullOrEmpty(m_currentScene.name);
                bool hasNext = !string.IsNullOrEmpty(m_nextScene.name);
                
                // Always load previous and next, but only the part we need.
                // If previous section or next section is the same as ours, the endings are the same.
                bool loadPrevious = !string.IsNullOrEmpty(newPreviousSceneName);
                bool loadCurrent = !string.IsNullOrEmpty(newCurrentSceneName);
                bool loadNext = !string.IsNullOrEmpty(newNextSceneName);
                // The next section is loaded only when ParameterCollection.LOAD_NEXT_SECTION
                // allows it.
                loadNext = loadNext && ParameterCollection.LOAD_NEXT_SECTION;
                    
                SceneInfo newPrevious = new SceneInfo();
                SceneInfo newCurrent = new SceneInfo();
                SceneInfo newNext = new SceneInfo();
                // Each xToY flag means old slot x already holds the scene wanted for new slot y.
                // Example with next loading on, moving from A to B on route A, B, C: old slots are
                // empty, A, B and new ones are A, B, C, so c2p and n2c are true, A and B stay
                // loaded, only C is loaded, and the unload call for the empty previous slot does
                // nothing because its scene is invalid.
                bool p2p = loadPrevious && hasPrevious && m_previousScene.name == newPreviousSceneName;
                bool p2c = loadCurrent && hasPrevious && m_previousScene.name == newCurrentSceneName;
                bool p2n = loadNext && hasPrevious && m_previousScene.name == newNextSceneName;
                bool c2p = loadPrevious && hasCurrent && m_currentScene.name == newPreviousSceneName;
                bool c2c = loadCurrent && hasCurrent && m_currentScene.name == newCurrentSceneName;
                bool c2n = loadNext && hasCurrent && m_currentScene.name == newNextSceneName;
                bool n2p = loadPrevious && hasNext && m_nextScene.name == newPreviousSceneName;
                bool n2c = loadCurrent && hasNext && m_nextScene.name == newCurrentSceneName;
                bool n2n = loadNext && hasNext && m_nextScene.name == newNextSceneName;

                // An old scene is unloaded only when no new slot reuses it.
                if(!p2p && !p2c && !p2n)
                {
                    UnloadSection(m_previousScene.scene);
                }
                if(!c2p && !c2c && !c2n)
                {
                    UnloadSection(m_currentScene.scene);
                }
                if(!n2p && !n2c && !n2n)
                {
                    UnloadSection(m_nextScene.scene);
                }

                // The restart light handling below applies only when the current scene itself is
                // kept.
                if(!c2c)
                {
                    isRestart = false;
                }

                if(loadPrevious)
                {
                    if(p2p)
                    {
                        newPrevious = m_previousScene; // Scene already loaded
                    }
                    else if(c2p)
                    {
                        newPrevious = m_currentScene; // Scene already loaded
                    }
                    else if(n2p)
                    {
                        newPrevious = m_nextScene; // Scene already loaded
                    }
                    else
                    {
                        // Loaded additively next to the scenes already open; the Track is taken
                        // from the first root object of the scene, so every section scene needs
                        // its Track component there.
                        AsyncOperation loadingOp = SceneManager.LoadSceneAsync(newPreviousSceneName, LoadSceneMode.Additive);
                        yield return loadingOp;
                        newPrevious = new SceneInfo { name = newPreviousSceneName, offset = Vector3.zero, scene = SceneManager.GetSceneByName(newPreviousSceneName) };
                        newPrevious.track = newPrevious.scene.GetRootGameObjects()[0].GetComponent<Track>();
                    }
                    newPrevious.sequence = -1;
                }
                if(loadCurrent)
                {
                    if(p2c)
                    {
                        newCurrent = m_previousScene; // Scene already loaded
                    }
                    else if(c2c)
                    {
                        newCurrent = m_currentScene; // Scene already loaded
                    }
                    else if(n2c)
                    {
                        newCurrent = m_nextScene; // Scene already loaded
                    }
                    else
                    {
                        AsyncOperation loadingOp = SceneManager.LoadSceneAsync(newCurrentSceneName, LoadSceneMode.Additive);
                        yield return loadingOp;
                        newCurrent = new SceneInfo { name = newCurrentSceneName, offset = Vector3.zero, scene = SceneManager.GetSceneByName(newCurrentSceneName) };
                        newCurrent.track = newCurrent.scene.GetRootGameObjects()[0].GetComponent<Track>();
                    }

                    // Hands the previous section's sun colour, intensity and rotation to the new
                    // current track; this needs a loaded previous track whenever a previous
                    // section exists.
                    if(!isRestart && loadPrevious) // previous track has already has been unloaded on restart
                    {
                        newCurrent.track.SetPreviousLight(newPrevious.track.sunColor, newPrevious.track.sunIntensity, newPrevious.track.sun.transform.rotation);
                    }

                    newCurrent.sequence = 0;
                }
                if(loadNext)
                {
                    if(p2n)
                    {
                        newNext = m_previousScene; // Scene already loaded
                    }
                    else if(c2n)
                    {
                        newNext = m_currentScene; // Scene already loaded
                    }
                    else if(n2n)
                    {
                        newNext = m_nextScene; // Scene already loaded
                    }
                    else
                    {
                        AsyncOperation loadingOp = SceneManager.LoadSceneAsync(newNextSceneName, LoadSceneMode.Additive);
                        yield return loadingOp;
                        newNext = new SceneInfo { name = newNextSceneName, offset = Vector3.zero, scene = SceneManager.GetSceneByName(newNextSceneName) };
                        newNext.track = newNext.scene.GetRootGameObjects()[0].GetComponent<Track>();
                    }
                    newNext.sequence = 1;
                }

                // The slots change only after every load has finished, so during the yields above
                // the track property still returns the old current track.
                m_previousScene = newPrevious;
                m_currentScene = newCurrent;
                m_nextScene = newNext;

                //Offset if nescessary
                if(m_previousScene.track != null)
                {
                    // Neighbours are placed relative to the current track and their returned
                    // offsets stored; OnTrackLoaded moves the players by the previous slot's
                    // offset on a continued run.
                    m_previousScene.offset = m_previousScene.track.SetAsPreviousTrackAndGetOffset(m_currentScene.track);
                }
                if(m_currentScene.track != null)
                {
                    m_currentScene.offset = m_currentScene.track.SetAsCurrentTrackAndGetOffset();
                }
                if(m_nextScene.track != null)
                {
                    m_nextScene.offset = m_nextScene.track.SetAsNextTrackAndGetOffset(m_currentScene.track);
                }

                Resources.UnloadUnusedAssets();
            }

            // Not after Resources.UnloadUnusedAssets() is called, because in this case a new light is created from scratch.
            if(isRestart)
            {
                m_currentScene.track.SetCurrentAsPreviousLight();
            }


            // Disable CinematicCamera if the GameConfig-Option selected in DH-Main-Menu disables it.
            // So it is possible(!) to disable the camera runtime after Build.
            if(GameConfig.ActiveConfig.cinematicCaptureCameras == false)
            {
                // Transform.Find with a plain name searches only the direct children of the
                // track's root.
                Transform cinematicCamera = m_currentScene.track.transform.Find("CinematicCamera");

                if(cinematicCamera != null)
                {
                    cinematicCamera.gameObject.SetActive(false);
                }
            }


            OnTrackLoaded(isNextLevel,isRestart);


        } // LoadSection

        /// <summary>
        /// Unloads the three slots, then every open scene not named gameplay; the scenes are
        /// collected before any unload starts so the index loop reads a fixed set.
        /// </summary>
        private void UnloadAllSections()
        {
            UnloadSection(m_previousScene.scene);
            UnloadSection(m_currentScene.scene);
            UnloadSection(m_nextScene.scene);

            List<Scene> scenesToUnload = new List<Scene>();
            for(int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if(scene.name != "gameplay")
                {
                    scenesToUnload.Add(scene);
                }
            }
            for(int i = 0; i < scenesToUnload.Count; i++)
            {
                SceneManager.UnloadSceneAsync(scenesToUnload[i]);
            }
        }

        /// <summary>
        /// Invalid scenes, scenes that are not loaded and the scene at build index 0 are skipped,
        /// so empty slots pass through without effect; unloading goes by build index.
        /// </summary>
        private void UnloadSection(Scene sceneToUnload)
        {
            if(sceneToUnload.IsValid() && sceneToUnload.buildIndex > 0 && sceneToUnload.isLoaded)
            {
                SceneManager.UnloadSceneAsync(sceneToUnload.buildIndex);
                sceneToUnload = new Scene();
            }
        }
        #endregion

        #region track loaded

        /// <summary>
        /// continued is true when moving on to the next section; the current track gets the last
        /// finish-line transition on continued or restarted loads and a zero transition otherwise,
        /// while neighbours are initialized as inactive.
        /// </summary>
        private void OnTrackLoaded(bool continued, bool isRestart)
        {
            m_currentScene.track.Initialize(true, isRestart || continued ? m_lastTransition : TransitionTimes.Zero);

            if(m_previousScene.track != null)
            {
                m_previousScene.track.Initialize(false);
            }
            if(m_nextScene.track != null)
            {
                m_nextScene.track.Initialize(false);
            }

            Console.LogDebug("OnTrackLoaded. Continued: {0}",continued);

            // Players and the play screen are shown only on fresh starts and restarts; on a
            // continued run they are already visible.
            if(!continued)
            {
                PlayerManager.ShowPlayers();

                m_playScreen = ScreenBase.CreateOrShow<PlayScreen>();

                ScreenBase.Hide<PauseScreen>();
            }

            if(!continued) // start new track
            {
                // PreviewCamera start position always at section start
                PlayerManager.SetToTransform(m_currentScene.track.StartTransform);
            }   
            else // continue with next Level --> info in ... section, start of new track at the position of ... in ... section (some tile offset)
            {
                // On a continued run the players keep their position relative to the track and are
                // shifted by the previous slot's offset instead of being reset to the start.
                PlayerManager.SetToTransformRelative(m_previousScene.offset);
            }

            if(m_previousScene.track != null)
            {
                // Only the previous track is told the run continued; the current and next tracks
                // are reset as fresh.
                m_previousScene.track.ResetTrack(continued);
            }
            m_currentScene.track.ResetTrack(false);
            if(m_nextScene.track != null)
            {
                m_nextScene.track.ResetTrack(false);
            }

            // Purpose: fast movement of vehicle at start 
            if(continued)
            {
                PlayerManager.ContinuedRun();
            }
            else
            {
                PlayerManager.PrepareToRun();
            }

            GameTime.Play();
            GameTime.ResetTimeTracking();
            // A restart is not a new section, so section timing progress and section statistics
            // continue the attempt already in progress.
            if(!isRestart)
            {
                EventManager.TriggerEvent(Events.Track.StartSectionTimingProgress);
                m_sectionRunStatistics.StartNewSection();
            }
            EventManager.TriggerEvent(Events.Score.CounterFinish);
            
            // After triggering remaining events
            EventManager.AddListener(Events.Play.Start, Run);

            // #hacky when jumping into play screen directly from start_menu and directly crashing
            if(!m_crashDuringLoading)
            {
                // Ready fires only when no crash came in since LoadSection began; continued runs
                // also fire Start at once, so Run resumes time tracking without waiting for input.
                EventManager.TriggerEvent(Events.Play.Ready);
                if(continued)
                {
                    EventManager.TriggerEvent(Events.Play.Start);
                }
            }

            // Continued runs pass 3 to the play camera's reset while other loads pass 0; ~0 sets
            // every flag bit.
            CameraManager.playCamera.ResetOverride(continued ? 3f : 0f, ~0 /* all ResetFlags */);

            ScreenBase.Hide<LoadingScreen>();
        }

        /// <summary>
        /// Registered anew in each OnTrackLoaded and removed on its first call, so each loaded
        /// section starts time tracking once.
        /// </summary>
        private void Run()
        {
            EventManager.RemoveListener(Events.Play.Start, Run);
            m_running = true;

            GameTime.TimeTrackingStart();
        }

        #endregion

        /// <summary>
        /// Records the crash in the statistics and highscore counter, stops the run and waits for a
        /// RestartLevel input, which goes to RestartSection.
        /// </summary>
        private void Crash()
        {
            var vehicleStatistics = PlayerManager.player.instance.vehicleController as IVehicleStatistics;
            m_sectionRunStatistics.Crash(GameTime.timerTime, vehicleStatistics.TravelDistance, vehicleStatistics.BoostPercentage);
            m_restartSameTrack = true;
            HighscoreManager.IncreaseCrashCounter();
            EventManager.TriggerEvent(Events.Play.CrashDebug);
            StopRun();
            EventManager.AddListener(Events.Input.RestartLevel, RestartSection);

            // Set last so that a crash arriving while a section is still loading keeps
            // OnTrackLoaded from firing the ready event.
            m_crashDuringLoading = true;
        }

        private void OpenMenuWhenCrashed()
        {
            EventManager.RemoveListener(Events.Play.CheckForGameOver, OpenMenuWhenCrashed);
            EventManager.TriggerEvent(Events.Application.OpenMainMenu);
        }

        /// <summary>
        /// Stops time tracking and announces the stop; game time itself keeps playing.
        /// </summary>
        private void StopRun()
        {
            m_running = false;
            GameTime.TimeTrackingStop();

            EventManager.TriggerEvent(Events.Play.Stop);

        }

        /// <summary>
        /// IsLastSection is asked before and after ContinueToNextSection, so the two checks can
        /// refer to different sections: the section time is submitted only when the finished
        /// section was not last, and the run ends when the newly current section is last.
        /// </summary>
        private void FinishSection()
        {
            if(!RouteManager.IsLastSection()) HighscoreManager.CurrentRun.SubmitTimeForSection(PlayManager.track.name, GameTime.timerTime);
            var vehicleStatistics = PlayerManager.player.instance.vehicleController as IVehicleStatistics;
            m_sectionRunStatistics.Finish(GameTime.timerTime, vehicleStatistics.TravelDistance, vehicleStatistics.BoostPercentage);
            // Captured while track still refers to the section just finished, before the route
            // advances.
            m_lastTransition = track.trackFinishLine.TransitionTime;
            bool hasNextLevel = RouteManager.ContinueToNextSection();
            if(RouteManager.IsLastSection())
            {
                HighscoreManager.EndRun();
            }

            // Show the in-scene UI element, if in-scene UI elements are to be shown in this section
            track.InSceneHighscoreDisplay();

            // A next section loads as a continued run without resetting the score counter;
            // otherwise the run stops and the next RestartLevel input ends the session.
            if(hasNextLevel)
            {
                PrepareRun(true,false);
            }
            else
            {
                StopRun();

                EventManager.AddListener(Events.Input.RestartLevel, OnEndLastSection);
                EventManager.TriggerEvent(Events.Track.EndLastSection);
            }
        }

        /// <summary>
        /// Removes itself first so a single RestartLevel input ends the session once.
        /// </summary>
        private void OnEndLastSection()
        {
            EventManager.RemoveListener(Events.Input.RestartLevel, OnEndLastSection);
            EventManager.TriggerEvent(Events.PlaySession.End);
        }

        #region pause/resume

        /// <summary>
        /// While paused, the open-menu and highscore listeners are swapped for the resume listener,
        /// so further open events are ignored until CloseMainMenu arrives.
        /// </summary>
        private void OnPause()
        {
            EventManager.RemoveListener(Events.Application.OpenMainMenu, OnPause);
            EventManager.RemoveListener(Events.Application.OpenMainMenuAndHighscore, OnShowHighscore);

            EventManager.AddListener(Events.Application.CloseMainMenu, OnResumeFromPause);

            GameTime.Pause();
            ScreenBase.CreateOrShow<PauseScreen>(true);
            ScreenBase.Hide<PlayScreen>();
        }

        /// <summary>
        /// Same swap as OnPause, but it shows the highscore screen instead of the pause screen.
        /// </summary>
        private void OnShowHighscore()
        {
            EventManager.RemoveListener(Events.Application.OpenMainMenu, OnPause);
            EventManager.RemoveListener(Events.Application.OpenMainMenuAndHighscore, OnShowHighscore);

            EventManager.AddListener(Events.Application.CloseMainMenu, OnResumeFromPause);

            EventManager.TriggerEvent(Events.HighscoreUI.Show);

            GameTime.Pause();

            ScreenBase.CreateOrShow<HighscoreScreen>(true);
            ScreenBase.Hide<PlayScreen>();
        }

        /// <summary>
        /// Reverses the pause swap, restoring OnPause and, on the last section, the highscore
        /// listener before time resumes.
        /// </summary>
        private void OnResumeFromPause()
        {
            EventManager.RemoveListener(Events.Application.CloseMainMenu, OnResumeFromPause);
            EventManager.AddListener(Events.Application.OpenMainMenu, OnPause);

            AddHighscoreMenuListener();

            GameTime.Play();
            m_playScreen = ScreenBase.CreateOrShow<PlayScreen>(false);

            ScreenBase.Hide<PauseScreen>();
            ScreenBase.Hide<HighscoreScreen>();

            EventManager.TriggerEvent(Events.UI.HideMobilePlayScreenBottomContent);
        }

        /// <summary>
        /// The highscore menu is offered only on the last section; removing before adding keeps a
        /// single registration.
        /// </summary>
        private void AddHighscoreMenuListener()
        {
            if(RouteManager.IsLastSection())
            {
                EventManager.RemoveListener(Events.Application.OpenMainMenuAndHighscore, OnShowHighscore);
                EventManager.AddListener(Events.Application.OpenMainMenuAndHighscore, OnShowHighscore);
            }
            else
            {
                EventManager.RemoveListener(Events.Application.OpenMainMenuAndHighscore, OnShowHighscore);
            }
        }
        #endregion

        #region feedback

        private void OnFeedbackUIOpened()
        {
            EventManager.AddListener(Events.Application.CloseFeedbackUI, OnFeedbackUIClosed);

            m_gameTimeStatePreFeedbackUI = GameTime.playing;

            GameTime.Pause();
        }

        /// <summary>
        /// Removes itself so each opening of the feedback UI pairs with one close.
        /// </summary>
        private void OnFeedbackUIClosed()
        {
            EventManager.RemoveListener(Events.Application.CloseFeedbackUI, OnFeedbackUIClosed);

            if(m_gameTimeStatePreFeedbackUI)
            {
                GameTime.Play();
            }
        }
        #endregion

        #region Inner Class

        /// <summary>
        /// A struct, so assigning one slot to another copies its fields; LoadSection can set
        /// sequence and offset on the new slots without changing the old ones it copied from.
        /// </summary>
        private struct SceneInfo
        {
            public Scene scene;
            public string name;
            public int sequence;
            public Vector3 offset;
            public Track track;
        }
        #endregion

    } //class
} //namespace
