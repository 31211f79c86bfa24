/*
 * Ends a run. On the first player entry after a reset it raises TrackCompleted, and further
 * entries are ignored until Reset clears the flag. Other code reads the transition times through
 * TransitionTime.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Vehicle;
using Pelnevia.Downhill.Vehicle.Controller;

using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	/// <summary>
	/// Finish line placed in a track to set the end of a run.
	/// </summary>
	public class TrackFinishLine : VehicleTrigger
	{
		[SerializeField]
		private TransitionTimes m_transitionTime;
		private bool isTriggered;

		protected override Color GetGizmoColor()
		{
			return Color.blue;
		}

		protected override string GetGizmoIconName()
		{
			return "finish.png";
		}

		public TransitionTimes TransitionTime
		{
			get
			{
				return m_transitionTime;
			}
		}

		protected override void OnReset()
		{
			isTriggered = false;
			m_collider.isTrigger = true;
		}

		public override void OnPlayerEnter(int playerID, bool isCollision)
		{
			if (isTriggered)
			{
				return;
			}

			// The flag is set before the event is raised, so any entry that arrives while the
			// handlers run is ignored.
			isTriggered = true;
			EventManager.TriggerEvent(EventCollection.TrackCompleted);
		}
	}
}
