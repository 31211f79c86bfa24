/*
 * Forwards player entries to the components in m_eventReceiver. It fires even for vehicles that
 * are out of control or crashed, and Reset also resets every receiver in the list.
 */
using System.Collections.Generic;

using Pelnevia.Downhill;

using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	public class TrackEvent : VehicleTrigger
	{
		[HideInInspector, SerializeField]
		private List<Component> m_eventReceiver;

		protected override Color GetGizmoColor()
		{
			return Color.yellow;
		}

		protected override string GetGizmoIconName()
		{
			return "event.png";
		}

		protected override void OnReset()
		{
			if (m_collider == null)
				Console.LogError(this, ConsoleCategory.GameData, "Collider not found!");

			if (GetComponents<TrackObstacle>().Length == 0)
				m_collider.isTrigger = true;

			m_whenNotInControl = true;
			m_whenCrashed = true;

			for (int i = 0; i < m_eventReceiver.Count; i++)
			{
				// Entries that do not implement IEventReceiver are skipped without error, so the
				// list may hold any Component.
				var receiver = m_eventReceiver[i] as IEventReceiver;
				if (receiver != null)
					receiver.Reset();
			}
		}

		public override void OnPlayerEnter(int playerID, bool isCollision)
		{
			for (int i = 0; i < m_eventReceiver.Count; i++)
			{
				var receiver = m_eventReceiver[i] as IEventReceiver;
				// m_impact holds the impact for a collision entry and is null for a trigger entry,
				// so receivers must handle both.
				if (receiver != null)
					receiver.Trigger(m_impact);
			}
		}
	}
}
