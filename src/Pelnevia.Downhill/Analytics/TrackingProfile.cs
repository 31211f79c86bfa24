/*
 * Holds one priority per event group plus a list of section IDs to exclude. Update rewrites the
 * priorities from a preset mode, and GetPriority maps a group to its field. AnalyticsReporter
 * reads both through each target's provider when it sends an event.
 */
using Pelnevia.Framework;
using Pelnevia.Framework.Analytics;
using System.Collections.Generic;

namespace Pelnevia.Downhill.Analytics
{
	/// <summary>
	/// Serializable with public fields, so the values can also be set outside Update. Update
	/// replaces all six priorities but leaves DisabledSections as it is.
	/// </summary>
	[System.Serializable]
	public class TrackingProfile
	{
		public EventPriority UIPriority;
		public EventPriority GameplayModePriority;
		public EventPriority CrashPriority;
		public EventPriority ResetPlayerPriority;
		public EventPriority FinishPriority;
		public EventPriority PlayerPathPriority;
		/// <summary>
		/// Entries are compared by exact string match against section IDs such as "A_007".
		/// </summary>
		public List<string> DisabledSections = new List<string>();

		/// <summary>
		/// Maps each of the six known groups to its field. Any other group logs an error and
		/// returns Off, which the player-position check treats as disabled.
		/// </summary>
		public EventPriority GetPriority(EventPriorityGroups group)
		{
			switch(group)
			{
				case EventPriorityGroups.UIPriority: return UIPriority;
				case EventPriorityGroups.GameplayModePriority: return GameplayModePriority;
				case EventPriorityGroups.CrashPriority: return CrashPriority;
				case EventPriorityGroups.ResetPlayerPriority: return ResetPlayerPriority;
				case EventPriorityGroups.FinishPriority: return FinishPriority;
				case EventPriorityGroups.PlayerPathPriority: return PlayerPathPriority;
			}

			Console.LogError(ConsoleCategory.Analytics, "Unknown EventPriorityGroup!");
			return EventPriority.Off;
		}

		/// <summary>
		/// Every branch assigns all six priorities, so the result depends only on the mode and not
		/// on the previous values.
		/// </summary>
		public void Update(TrackingProfileMode mode)
		{
			switch(mode)
			{
				case TrackingProfileMode.High:
					UIPriority = EventPriority.High;
					GameplayModePriority = EventPriority.High;
					CrashPriority = EventPriority.High;
					ResetPlayerPriority = EventPriority.High;
					FinishPriority = EventPriority.High;
					PlayerPathPriority = EventPriority.Off;
					break;
				case TrackingProfileMode.HighWithPlayerPaths:
					//we want to send more player paths at a higher priority for the
					//balancing playground
					UIPriority = EventPriority.High;
					GameplayModePriority = EventPriority.High;
					CrashPriority = EventPriority.High;
					ResetPlayerPriority = EventPriority.Low;
					FinishPriority = EventPriority.High;
					PlayerPathPriority = EventPriority.High;
					break;
				case TrackingProfileMode.Menu:
					//in the menu, we basically never see crashes or resets
					UIPriority = EventPriority.High;
					GameplayModePriority = EventPriority.High;
					CrashPriority = EventPriority.Frivolous;
					ResetPlayerPriority = EventPriority.Frivolous;
					FinishPriority = EventPriority.High;
					PlayerPathPriority = EventPriority.Off;
					break;
				case TrackingProfileMode.Gameplay:
					//in gameplay, we don't need menu events, since then more interested
					//in the crashes and resets that occur
					UIPriority = EventPriority.Off;
					GameplayModePriority = EventPriority.Off;
					CrashPriority = EventPriority.Low;
					ResetPlayerPriority = EventPriority.Low;
					FinishPriority = EventPriority.High;
					PlayerPathPriority = EventPriority.Off;
					break;
				case TrackingProfileMode.PlayerPaths:
					//quick iteration speed focused on only the player paths for balancing
					GameplayModePriority = EventPriority.Off;
					UIPriority = EventPriority.Off;
					CrashPriority = EventPriority.Off;
					ResetPlayerPriority = EventPriority.Off;
					FinishPriority = EventPriority.Off;
					PlayerPathPriority = EventPriority.VeryLow;
					break;
				// Besides Normal, this branch also catches any mode value that is not listed, such
				// as an unknown integer cast to TrackingProfileMode, which then gets the Normal
				// preset.
				default://TrackingProfileMode.Normal
					UIPriority = EventPriority.High;
					GameplayModePriority = EventPriority.Off;
					CrashPriority = EventPriority.Low;
					ResetPlayerPriority = EventPriority.Minimal;
					FinishPriority = EventPriority.High;
					PlayerPathPriority = EventPriority.Off;
					break;
			}
		}
	}
}
