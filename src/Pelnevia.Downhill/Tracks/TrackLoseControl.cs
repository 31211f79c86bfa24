using Pelnevia.Downhill.Vehicle.Controller;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	/// <summary>
	/// Track trigger that causes the player to lose control and start crashed.
	/// </summary>
	public class TrackLoseControl : VehicleTrigger
	{
		protected override Color GetGizmoColor()
		{
			return Color.red;
		}

		protected override string GetGizmoIconName()
		{
			return "kill.png";
		}

		protected override void OnReset()
		{
			// Trigger collider: the vehicle passes through and is told to lose control, with no
			// physical hit.
			m_collider.isTrigger = true;
		}

		public override void OnPlayerEnter(int playerID, bool isCollision)
		{
			// With the default flags this fires only for a player-controlled vehicle.
			var iVehicleTrackEvents = PlayerManager.GetPlayerByID(playerID).instance.vehicleController as IVehicleTrackEvents;
			iVehicleTrackEvents.OnLoseControl();
		}
	}
}
