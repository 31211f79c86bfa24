/*
 * Acts as a solid obstacle. Awake puts the object on the ground or obstacle layer, marks it static
 * unless geometry instancing is enabled, and cuts the reset timeout almost to zero. OnReset makes
 * the collider non-trigger, so entries arrive through OnCollisionEnter with an impact. Each hit
 * passes that impact to the vehicle's OnHitObstacle.
 */
using Pelnevia.Downhill.Vehicle.Controller;

using Pelnevia.Framework;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	/// <summary>
	/// Track trigger that causes the player to lose control and start crashed.
	/// </summary>
	public class TrackObstacle : VehicleTrigger
	{
		[SerializeField]
		private bool m_isPartOfGround = true;

		protected override Color GetGizmoColor()
		{
			return Color.red;
		}

		protected override string GetGizmoIconName()
		{
			return "kill.png";
		}

		protected override void OnAwake()
		{
			gameObject.layer = m_isPartOfGround ? LayerCollection.GroundLayer : LayerCollection.ObstacleLayer;
			gameObject.isStatic = !GameConfig.ActiveConfig.useGeometryInstancing;
			// This replaces any value set in the inspector, so nearly every contact can fire.
			m_resetTimeout = 0.001f;
		}

		protected override void OnReset()
		{
			if (m_collider == null)
				Console.LogError(this, ConsoleCategory.GameData, "Collider not found!");

			m_collider.isTrigger = false;

			// Because this flag is true, the base state check passes for any player vehicle, so
			// m_whenCrashed has no effect here.
			m_whenNotInControl = true;
			m_whenCrashed = false;
		}

		public override void OnPlayerEnter(int playerID, bool isCollision)
		{
			var iVehicleTrackEvents = PlayerManager.GetPlayerByID(playerID).instance.vehicleController as IVehicleTrackEvents;
			iVehicleTrackEvents.OnHitObstacle(m_impact);
		}
	}
}
