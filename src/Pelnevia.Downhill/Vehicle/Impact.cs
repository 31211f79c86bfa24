/*
 * Records a hit's 2D position and speed and a force equal to speed magnitude times a scale, taken
 * from an explicit point or a Unity collision.
 */
using UnityEngine;
using Pelnevia.Framework;

namespace Pelnevia.Downhill.Vehicle
{
	public class Impact {
		public Vector2D position;
		public Vector2D speed;
		public float force;

		public Impact(Vector3 position, Vector2D speed, float impactScale) {
			this.position = position;
			this.speed = speed;
			// Speed magnitude 4 with scale 2.5 gives force 10.
			this.force = speed.magnitude * impactScale;
		}

		public Impact(Collision collision, Vector2D speed) {
			// Uses the first contact point; the scale comes from a VehicleHitZone on the hit
			// collider's object.
			this.position = collision.contacts[0].point;
			this.speed = speed;

			var impactScale = collision.collider.GetComponent<VehicleHitZone>().ImpactScale;
			this.force = speed.magnitude * impactScale;
		}
	}
}
