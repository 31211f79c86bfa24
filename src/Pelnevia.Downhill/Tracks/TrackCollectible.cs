/*
 * Collects once per reset. OnReset makes the collider a trigger and stops firing for vehicles that
 * are out of control or crashed. The first qualifying entry sets the collected flag and logs a
 * warning, and later entries do nothing until the next Reset.
 */
using Pelnevia.Downhill.Vehicle;
using Pelnevia.Downhill;

using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	/// <summary>
	/// Trigger a track collectible event.
	/// </summary>
	public class TrackCollectible : VehicleTrigger
	{
		private bool m_isCollected;

		protected override Color GetGizmoColor()
		{
			return Color.blue;
		}

		protected override string GetGizmoIconName()
		{
			return "collectible.png";
		}

		protected override void OnReset()
		{
			if (m_collider == null)
				Console.LogError(this, ConsoleCategory.GameData, "Collider not found!");

			// When a TrackObstacle shares the object, the collider is left as it is, because the
			// obstacle's OnReset makes it solid.
			if (GetComponents<TrackObstacle>().Length == 0)
			{
				m_collider.isTrigger = true;
			}

			m_whenNotInControl = false;
			m_whenCrashed = false;
			m_isCollected = false;
		}

		public override void OnPlayerEnter(int playerID, bool isCollision)
		{
			if (!m_isCollected)
			{
				m_isCollected = true;
				Console.LogWarning("Collected 'TrackCollectible' of type [not implemented].", ConsoleCategory.GameData, this);
			}
		}
	}
}
