/*
 * Forwards game and UI events to analytics back ends as named events with parameters. Awake
 * registers the targets, each an analytics sink paired with a tracking-profile provider, and
 * publishes the component through a static instance that the static entry points go through.
 * OnEnable subscribes handlers to EventManager events; each handler stages parameters on every
 * target with AppendEventData and then sends one event, at the priority that target's current
 * profile assigns to the event's group. The handlers share the route and section names, which are
 * refreshed on PlayOnce and EnteredPlayMode, and the vehicle controller captured on PlayOnce,
 * which must be set before any handler that casts it runs. Player positions are throttled by time
 * and distance before they are sent.
 */
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Framework;
using Pelnevia.Framework.Analytics;
using Pelnevia.Framework.EventSystem;
using Pelnevia.Framework.Helper;
using Pelnevia.Framework.Singleton;
using UnityEngine;

namespace Pelnevia.Downhill.Analytics
{
	public class AnalyticsReporter : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so it holds whichever instance woke last; the static methods reach the
		/// component only through Instance.
		/// </summary>
		private static AnalyticsReporter s_instance;

		/// <summary>
		/// Pairs a sink with the provider whose Profile supplies that sink's per-group priorities
		/// and disabled sections.
		/// </summary>
		private struct AnalyticsTarget
		{
			public IAnalytics analytics;
			public ITrackingProfileProvider trackingProfile;

			public AnalyticsTarget(IAnalytics iAnalytics, ITrackingProfileProvider trackingProfileProvider)
			{
				analytics = iAnalytics;
				trackingProfile = trackingProfileProvider;
			}
		};

		private System.Collections.Generic.List<AnalyticsTarget> m_analyticsTargets;

		/// <summary>
		/// Assigned on PlayOnce by GetPlayer. The handlers cast it to IVehicleInput,
		/// IVehicleCrashInfo, IVehicleMovement and IVehicleStatistics, so the object must implement
		/// all of them.
		/// </summary>
		private IVehicleController m_vehicleController = null;

		[SerializeField] private float m_trackPlayerPositionInterval = 4;

		[SerializeField] private float m_playerPositionMinDistance = 5.0f;
		[SerializeField] private float m_playerPositionMaxDistance = 15.0f;
		[SerializeField] private float m_playerPositionMinInterval = 3.0f;

		/// <summary>
		/// Squared thresholds, compared against SqrMagnitude so no square root is taken. Awake
		/// overwrites both from the serialized distances: the defaults 5 and 15 become 25 and 225.
		/// </summary>
		private float m_playerPositionMinSqrDistance = 5;
		private float m_playerPositionMaxSqrDistance = 20;

		/// <summary>
		/// A GameTime.time deadline. Until it passes, a new position is sent only if the player has
		/// moved past the maximum distance.
		/// </summary>
		private float m_lastPlayerPositionSendTimeout = 0.0f;
		/// <summary>
		/// Starts at the origin, so the first position report needs a point at least the minimum
		/// distance from the origin.
		/// </summary>
		private Vector3 m_lastSendPlayerPosition = Vector3.zero;

		/// <summary>
		/// Holds "&lt;route&gt;_&lt;three-digit section&gt;", the form that DisabledSections
		/// entries are matched against.
		/// </summary>
		private string m_currentSectionName = string.Empty;
		private string m_currentRouteName = string.Empty;
		/// <summary>
		/// True when there is exactly one target. The helpers then use index 0 directly instead of
		/// looping, with the same result.
		/// </summary>
		private bool m_singleAnalyticsMode = false;

		private FPSTracker m_fpsTracker;

		/// <summary>
		/// When no instance exists, logs an error on every access and still returns null, so
		/// callers must check the result.
		/// </summary>
		private static AnalyticsReporter Instance
		{
			get
			{
				if(s_instance == null)
				{
					Console.LogError(ConsoleCategory.Analytics, "GameAnalytics script is missing & Analytics are enabled!");
				}
				return s_instance;
			}
		}

		public static void OnScreenVisit(string screenName)
		{
			if(Instance != null)
			{
				s_instance.AppendEventData(AnalyticsCollection.ParameterNames.Screen, screenName.SplitCamelCase(' '));
				s_instance.SendEvent(AnalyticsCollection.EventNames.Screen, EventPriorityGroups.UIPriority);
			}
		}

		/// <summary>
		/// Callers may call this as often as they like; SendPlayerPositionIfReady decides whether
		/// anything is actually sent.
		/// </summary>
		public static void SendPlayerPosition(Vector3 position, float heading, float velocity, bool boostActive)
		{
			if(Instance != null)
			{
				s_instance.SendPlayerPositionIfReady(position, heading, velocity, boostActive);
			}
		}

		/// <summary>
		/// Sets up the static instance, the squared thresholds, the single Google target with its
		/// remotely configured profile, and the FPS tracker.
		/// </summary>
		private void Awake()
		{
			s_instance = this;

			m_playerPositionMinSqrDistance = m_playerPositionMinDistance * m_playerPositionMinDistance;
			m_playerPositionMaxSqrDistance = m_playerPositionMaxDistance * m_playerPositionMaxDistance;

			m_analyticsTargets = new System.Collections.Generic.List<AnalyticsTarget>();
			m_analyticsTargets.Add(new AnalyticsTarget(new GoogleAnalytics(), new UnityRemoteProfileProvider("Google")));

			Console.LogMessage(ConsoleCategory.Analytics, "GoogleAnalytics active!");

			m_singleAnalyticsMode = m_analyticsTargets.Count == 1;

			// Adds the tracker to the same GameObject; its own Start prepares the average before
			// CurrentFPS is read.
			m_fpsTracker = gameObject.AddComponent<FPSTracker>();
		}

		/// <summary>
		/// PlayOnce, RunCompleted and RunReset each drive two handlers. OnDisable removes exactly
		/// these pairs, so disabling and re-enabling does not register any handler twice.
		/// </summary>
		private void OnEnable()
		{
			EventManager.AddListener(EventCollection.PlayOnce, UpdateCurrentSectionName);
			EventManager.AddListener(EventCollection.PlayOnce, GetPlayer);
			EventManager.AddListener(EventCollection.EnteredPlayMode, OnEnterPlayMode);
			EventManager.AddListener(EventCollection.LeavePlayMode, OnLeavePlayMode);
			EventManager.AddListener(EventCollection.RunCompleted, OnEndRun);
			EventManager.AddListener(EventCollection.RunReset, OnEndRun);
			EventManager.AddListener(EventCollection.RunCompleted, OnCrashEndsRun);
			EventManager.AddListener(EventCollection.RunReset, OnRestartSection);
			EventManager.AddListener(EventCollection.RestartGame, OnRestartGame);
			EventManager.AddListener(EventCollection.SectionCompleted, OnFinishSection);
		}

		private void OnDisable()
		{
			EventManager.RemoveListener(EventCollection.PlayOnce, UpdateCurrentSectionName);
			EventManager.RemoveListener(EventCollection.PlayOnce, GetPlayer);
			EventManager.RemoveListener(EventCollection.EnteredPlayMode, OnEnterPlayMode);
			EventManager.RemoveListener(EventCollection.LeavePlayMode, OnLeavePlayMode);
			EventManager.RemoveListener(EventCollection.RunCompleted, OnEndRun);
			EventManager.RemoveListener(EventCollection.RunReset, OnEndRun);
			EventManager.RemoveListener(EventCollection.RunCompleted, OnCrashEndsRun);
			EventManager.RemoveListener(EventCollection.RunReset, OnRestartSection);
			EventManager.RemoveListener(EventCollection.SectionCompleted, OnFinishSection);
			EventManager.RemoveListener(EventCollection.RestartGame, OnRestartGame);
		}

		/// <summary>
		/// Stores the player's current vehicle controller, assigning it only when it differs from
		/// the one already held.
		/// </summary>
		private void GetPlayer()
		{
			if(m_vehicleController != PlayerManager.player.instance.vehicleController)
			{
				m_vehicleController = PlayerManager.player.instance.vehicleController;
			}
		}

		/// <summary>
		/// Stages one parameter on every target. The handlers always stage all their parameters
		/// first and then call SendEvent or SendSpacialEvent, which carries them out.
		/// </summary>
		private void AppendEventData(AnalyticsCollection.ParameterNames parameter, object data)
		{
			if(m_singleAnalyticsMode)
			{
				m_analyticsTargets[0].analytics.AppendData(parameter, data);
			}
			else
			{
				for(int i = 0; i < m_analyticsTargets.Count; ++i)
				{
					m_analyticsTargets[i].analytics.AppendData(parameter, data);
				}
			}
		}

		/// <summary>
		/// Reads each target's Profile at send time, so a profile mode changed remotely takes
		/// effect on the next event.
		/// </summary>
		private void SendEvent(AnalyticsCollection.EventNames eventType, EventPriorityGroups priorityGroup)
		{
			TrackingProfile trackingProfile;

			if(m_singleAnalyticsMode)
			{
				trackingProfile = m_analyticsTargets[0].trackingProfile.Profile;
				m_analyticsTargets[0].analytics.Send(eventType, trackingProfile.GetPriority(priorityGroup));
			}
			else
			{
				for(int i = 0; i < m_analyticsTargets.Count; ++i)
				{
					trackingProfile = m_analyticsTargets[i].trackingProfile.Profile;
					m_analyticsTargets[i].analytics.Send(eventType, trackingProfile.GetPriority(priorityGroup));
				}
			}
		}

		/// <summary>
		/// Same as SendEvent, but also passes a position, a rotation and GameTime.timerTime as the
		/// event time.
		/// </summary>
		private void SendSpacialEvent(AnalyticsCollection.EventNames eventType, Vector3 position, float rotation, EventPriorityGroups priorityGroup)
		{
			TrackingProfile trackingProfile;

			if(m_singleAnalyticsMode)
			{
				trackingProfile = m_analyticsTargets[0].trackingProfile.Profile;
				m_analyticsTargets[0].analytics.SendSpacial(eventType, position, GameTime.timerTime, rotation, trackingProfile.GetPriority(priorityGroup));
			}
			else
			{
				for(int i = 0; i < m_analyticsTargets.Count; ++i)
				{
					trackingProfile = m_analyticsTargets[i].trackingProfile.Profile;
					m_analyticsTargets[i].analytics.SendSpacial(eventType, position, GameTime.timerTime, rotation, trackingProfile.GetPriority(priorityGroup));
				}
			}
		}

		private void OnLeavePlayMode()
		{
			// Send Route Exit
			AppendEventData(AnalyticsCollection.ParameterNames.RouteName, m_currentRouteName);

			SendEvent(AnalyticsCollection.EventNames.RouteExit, EventPriorityGroups.GameplayModePriority);
		}

		/// <summary>
		/// Refreshes the route and section names first, so RouteEnter reports the route just
		/// entered; OnLeavePlayMode reuses the stored name.
		/// </summary>
		private void OnEnterPlayMode()
		{
			UpdateCurrentSectionName();

			// Send Route Enter
			AppendEventData(AnalyticsCollection.ParameterNames.RouteName, m_currentRouteName);

			SendEvent(AnalyticsCollection.EventNames.RouteEnter, EventPriorityGroups.GameplayModePriority);
		}

		private void OnEndRun()
		{
		}

		/// <summary>
		/// Runs on RunCompleted. It reports the position of the last crash, not the vehicle's
		/// current position, and skips the send when every profile disables the current section.
		/// </summary>
		private void OnCrashEndsRun()
		{
			//unless we have no data for this section yet, using the same logic, no value in analytics
			if(IsSectionDisabledInAllTrackingProfiles(m_currentSectionName))
			{
				return;
			}

			// Send Crash
			AppendEventData(AnalyticsCollection.ParameterNames.InputType, ((IVehicleInput)m_vehicleController).InputModeDescription);
			AppendEventData(AnalyticsCollection.ParameterNames.Section, m_currentSectionName);
			AppendEventData(AnalyticsCollection.ParameterNames.RouteName, m_currentRouteName);
			AppendEventData(AnalyticsCollection.ParameterNames.CrashReason, ((IVehicleCrashInfo)m_vehicleController).LastCrashReason.ToString());
			AppendEventData(AnalyticsCollection.ParameterNames.PerformanceFPS, m_fpsTracker.CurrentFPS);

			SendSpacialEvent(AnalyticsCollection.EventNames.Crash, ((IVehicleCrashInfo)m_vehicleController).LastCrashPosition, ((IVehicleMovement)m_vehicleController).CurrentHeading, EventPriorityGroups.CrashPriority);
		}

		/// <summary>
		/// Runs on RunReset and reports the vehicle's current position and heading, with the same
		/// disabled-section check as the crash report.
		/// </summary>
		private void OnRestartSection()
		{
			//unless we have no data for this section yet, using the same logic, no value in analytics
			if(IsSectionDisabledInAllTrackingProfiles(m_currentSectionName))
			{
				return;
			}

			// Send Reset
			AppendEventData(AnalyticsCollection.ParameterNames.InputType, ((IVehicleInput)m_vehicleController).InputModeDescription);
			AppendEventData(AnalyticsCollection.ParameterNames.Section, m_currentSectionName);
			AppendEventData(AnalyticsCollection.ParameterNames.RouteName, m_currentRouteName);

			SendSpacialEvent(AnalyticsCollection.EventNames.Reset, ((IVehicleMovement)m_vehicleController).CurrentPosition, ((IVehicleMovement)m_vehicleController).CurrentHeading, EventPriorityGroups.ResetPlayerPriority);
		}

		private void OnRestartGame()
		{
			// Send Restart
			SendEvent (AnalyticsCollection.EventNames.Restart, EventPriorityGroups.UIPriority);
		}

		/// <summary>
		/// Unlike the crash and reset reports, this one has no disabled-section check. It sends
		/// statistics for the last run together with the section totals, averages and medians from
		/// PlayManager.
		/// </summary>
		private void OnFinishSection()
		{
			// Send Finished 
			AppendEventData(AnalyticsCollection.ParameterNames.InputType, ((IVehicleInput)m_vehicleController).InputModeDescription);
			AppendEventData(AnalyticsCollection.ParameterNames.Section, m_currentSectionName);
			AppendEventData(AnalyticsCollection.ParameterNames.RouteName, m_currentRouteName);

			AppendEventData(AnalyticsCollection.ParameterNames.LastRunDuration, GameTime.timerTime);
			AppendEventData(AnalyticsCollection.ParameterNames.LastRunDistance, ((IVehicleStatistics)m_vehicleController).TravelDistance);
			AppendEventData(AnalyticsCollection.ParameterNames.LastRunBoostPercentage, ((IVehicleStatistics)m_vehicleController).BoostPercentage);

			AppendEventData(AnalyticsCollection.ParameterNames.TotalRunDuration, PlayManager.SectionRunStatistics.TotalTime);
			AppendEventData(AnalyticsCollection.ParameterNames.TotalRunDistance, PlayManager.SectionRunStatistics.TotalDistance);
			AppendEventData(AnalyticsCollection.ParameterNames.TotalRunBoostPercentage, PlayManager.SectionRunStatistics.TotalBoostPercentage);

			AppendEventData(AnalyticsCollection.ParameterNames.AverageRunDuration, PlayManager.SectionRunStatistics.AverageTime);
			AppendEventData(AnalyticsCollection.ParameterNames.AverageRunDistance, PlayManager.SectionRunStatistics.AverageDistance);

			AppendEventData(AnalyticsCollection.ParameterNames.MedianRunDuration, PlayManager.SectionRunStatistics.MedianTime);
			AppendEventData(AnalyticsCollection.ParameterNames.MedianRunDistance, PlayManager.SectionRunStatistics.MedianDistance);

			AppendEventData(AnalyticsCollection.ParameterNames.TotalCrashes, PlayManager.SectionRunStatistics.TotalCrashes);
			AppendEventData(AnalyticsCollection.ParameterNames.TotalResets, PlayManager.SectionRunStatistics.TotalResets);

			AppendEventData(AnalyticsCollection.ParameterNames.PerformanceFPS, m_fpsTracker.CurrentFPS);

			SendEvent(AnalyticsCollection.EventNames.SectionComplete, EventPriorityGroups.FinishPriority);
		}

		/// <summary>
		/// Throttles position reports. With the defaults (minimum 25, maximum 225 squared, 3 s
		/// interval): within 3 s of the last send, a move of 10 units (100) is skipped but a move
		/// of 16 (256) is sent; once the 3 s have passed, a move of 4 (16) is skipped and a move of
		/// 6 (36) is sent.
		/// </summary>
		private void SendPlayerPositionIfReady(Vector3 position, float heading, float velocity, bool boostActive)
		{
			// Skips the send when the highest PlayerPath priority across all profiles is Off.
			if(GetMaximumEventPriority(EventPriorityGroups.PlayerPathPriority) == EventPriority.Off)
			{
				return;
			}

			string sectionName = m_currentSectionName;
			if(IsSectionDisabledInAllTrackingProfiles(sectionName))
			{
				return;
			}

			float dist = Vector3.SqrMagnitude(m_lastSendPlayerPosition - position);

			if(m_lastPlayerPositionSendTimeout > GameTime.time && dist < m_playerPositionMaxSqrDistance)
			{
				return;
			}

			if(dist < m_playerPositionMinSqrDistance)
			{
				return;
			}

			// Each send restarts the interval and moves the reference point to this position.
			m_lastPlayerPositionSendTimeout = GameTime.time + m_playerPositionMinInterval;
			m_lastSendPlayerPosition = position;

			AppendEventData(AnalyticsCollection.ParameterNames.InputType, ((IVehicleInput)m_vehicleController).InputModeDescription);
			AppendEventData(AnalyticsCollection.ParameterNames.Section, m_currentSectionName);
			AppendEventData(AnalyticsCollection.ParameterNames.RouteName, m_currentRouteName);
			AppendEventData(AnalyticsCollection.ParameterNames.BoostActive, boostActive);
			AppendEventData(AnalyticsCollection.ParameterNames.VelocityMagnitude, velocity);
			AppendEventData(AnalyticsCollection.ParameterNames.PerformanceFPS, m_fpsTracker.CurrentFPS);

			SendSpacialEvent(AnalyticsCollection.EventNames.PlayerAtPosition, position, heading, EventPriorityGroups.PlayerPathPriority);
		}

		private void UpdateCurrentSectionName()
		{
			m_currentRouteName = GetCurrentRouteIDString();
			m_currentSectionName = GetCurrentSectionIDString();
		}

		/// <summary>
		/// For route "A" and section 7 this gives "A_007"; with no current route it gives "_007".
		/// The "000" format pads to at least three digits, so 1234 stays "1234".
		/// </summary>
		private string GetCurrentSectionIDString()
		{
			string currentRouteNameString = GetCurrentRouteIDString();
			return currentRouteNameString + "_" + RouteManager.currentSection.ToString("000");
		}

		private string GetCurrentRouteIDString()
		{
			Route route = RouteManager.GetCurrentRoute();
			if(route != null)
			{
				return route.RouteName;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// With several targets, returns the numerically largest EventPriority across them,
		/// starting from 0. The result therefore depends on the order of the enum's values.
		/// </summary>
		private EventPriority GetMaximumEventPriority(EventPriorityGroups group)
		{
			if(m_singleAnalyticsMode)
			{
				return m_analyticsTargets[0].trackingProfile.Profile.GetPriority(group);
			}
			else
			{
				int maxPriority = 0;
				for(int i = 0; i < m_analyticsTargets.Count; i++)
				{
					maxPriority = Mathf.Max(maxPriority, (int)m_analyticsTargets[i].trackingProfile.Profile.GetPriority(group));
				}
				return (EventPriority)maxPriority;
			}
		}

		/// <summary>
		/// True only when every profile lists the section, so one target that still tracks it is
		/// enough to keep sending.
		/// </summary>
		private bool IsSectionDisabledInAllTrackingProfiles(string sectionName)
		{
			if(m_singleAnalyticsMode)
			{
				return m_analyticsTargets[0].trackingProfile.Profile.DisabledSections.Contains(sectionName);
			}
			else
			{
				for(int profileIndex = 0; profileIndex < m_analyticsTargets.Count; profileIndex++)
				{
					//if one of the profiles is not disabled for that section, send the data
					if(!m_analyticsTargets[profileIndex].trackingProfile.Profile.DisabledSections.Contains(sectionName))
					{
						return false;
					}
				}
				return true;
			}
		}
	}
}
