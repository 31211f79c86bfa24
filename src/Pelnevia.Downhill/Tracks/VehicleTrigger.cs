/*
 * Serves as the base for track triggers and turns player vehicle contacts into OnPlayerEnter
 * calls. Both entry paths need a rigidbody tagged Player and skip while the activation timeout
 * lies ahead of GameTime.timerTime. They also filter on the vehicle's state and two flags.
 * Collisions build m_impact, while trigger entries set it to null. Subclasses customise the
 * behaviour through OnAwake, OnReset and the gizmo colour and icon.
 */
using Pelnevia.Downhill;
using Pelnevia.Downhill.Vehicle;

using Pelnevia.Framework;
using Pelnevia.Framework.Constants;


using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	public abstract class VehicleTrigger : MonoBehaviour
	{
		[SerializeField]
		protected float m_resetTimeout = 0.5f;
		[SerializeField]
		protected bool m_whenNotInControl;
		[SerializeField]
		protected bool m_whenCrashed;

		[HideInInspector, SerializeField]
		protected Collider m_collider;
		
		protected Impact m_impact;

		private float m_activationTimeout;

		protected VehicleTrigger()
		{
		}

		protected virtual Color GetGizmoColor()
		{
			return Color.cyan;
		}

		protected virtual string GetGizmoIconName()
		{
			return string.Empty;
		}

		private void Awake()
		{
			// The serialized reference is used when present, and otherwise the collider is looked
			// up on this object.
			if (m_collider == null)
				m_collider = GetComponent<Collider>();

			OnAwake();
		}

		protected virtual void OnAwake()
		{ }

		public void Reset()
		{
			// Clearing the timeout lets the first contact after a reset fire at once.
			m_activationTimeout = 0;
			if (m_collider == null)
				m_collider = GetComponent<Collider>();

			OnReset();
		}
		protected virtual void OnReset()
		{ }

		public void SetActive(bool active)
		{
			// Only the collider is toggled, so the component and the object stay active.
			m_collider.enabled = active;
		}

		public abstract void OnPlayerEnter(int playerID, bool isCollision);

		public void OnCollisionEnter(Collision collision)
		{
			if (m_activationTimeout > GameTime.timerTime)
			{
				return;
			}
			if (collision.rigidbody.tag == "Player")
			{
				VehicleRigidbody vehicleRigidbody = collision.rigidbody.GetComponent<VehicleRigidbody>();

				// The trigger fires for a player-controlled vehicle, for any vehicle when
				// m_whenNotInControl is set, or for a crashed vehicle when m_whenCrashed is set.
				// An uncontrolled vehicle that has not crashed is ignored while both flags are
				// false.
				if (vehicleRigidbody.vehicleState.PlayerControlled || m_whenNotInControl || (vehicleRigidbody.vehicleState.IsCrashed && m_whenCrashed))
				{
					m_impact = new Impact(collision, vehicleRigidbody.vehicleMovement.CurrentSpeed2D);
					Console.LogDebug(ConsoleCategory.GameData, "Impact force: {0}", m_impact.force);

					// The timeout is set before OnPlayerEnter, so a contact raised during that
					// call is ignored.
					m_activationTimeout = GameTime.timerTime + m_resetTimeout;
					OnPlayerEnter(vehicleRigidbody.vehicleInstance.PlayerID, true);
				}
			}
		}

		public void OnTriggerEnter(Collider other)
		{
			if (m_activationTimeout > GameTime.timerTime)
			{
				return;
			}
			// Other needs to have an attachedRigidbody that is not null because the obstacle has its own rigidbody.
			if (other.attachedRigidbody.tag == "Player")
			{
				VehicleRigidbody vehicleRigidbody = other.attachedRigidbody.GetComponent<VehicleRigidbody>();

				if (vehicleRigidbody.vehicleState.PlayerControlled || m_whenNotInControl || (vehicleRigidbody.vehicleState.IsCrashed && m_whenCrashed))
				{
					// Null tells subclasses that this entry came through a trigger and has no
					// impact data.
					m_impact = null;
					m_activationTimeout = GameTime.timerTime + m_resetTimeout;
					OnPlayerEnter(vehicleRigidbody.vehicleInstance.PlayerID, false);
				}

			}
		}

		protected void OnDrawGizmos()
		{
			if (m_collider == null)
				m_collider = GetComponent<Collider>();

			Color c = GetGizmoColor();
			c.a = 0.3f;
			Gizmos.color = c;
			if (m_collider != null)
				Gizmos.DrawIcon(m_collider.bounds.center, GetGizmoIconName());
			if (m_collider != null)
			{
				Gizmos.matrix = transform.localToWorldMatrix;
				// The shape is chosen by exact type name, and any other collider type falls back
				// to a cube slightly over one unit. The drawing uses the object's local space.
				switch (m_collider.GetType().Name)
				{
					case "MeshCollider":
						Gizmos.DrawWireMesh((m_collider as MeshCollider).sharedMesh, Vector3Constant.zero);
						break;
					case "BoxCollider":
						Gizmos.DrawWireCube(Vector3Constant.zero, (m_collider as BoxCollider).size);
						break;
					case "SphereCollider":
						Gizmos.DrawWireSphere(Vector3Constant.zero, (m_collider as SphereCollider).radius);
						break;
					default:
						Gizmos.DrawWireCube(Vector3.zero, Vector3.one*1.005f);
						break;
				}
			}
		}

		protected void OnDrawGizmosSelected()
		{
			// When the object is selected, filled shapes at alpha 0.5 are drawn over the 0.3 wire
			// shapes.
			Color c = GetGizmoColor();
			c.a = 0.5f;
			Gizmos.color = c;
			Gizmos.matrix = transform.localToWorldMatrix;
			switch (m_collider.GetType().Name)
			{
				case "MeshCollider":
					Gizmos.DrawMesh((m_collider as MeshCollider).sharedMesh, Vector3Constant.zero);
					break;
				case "BoxCollider":
					Gizmos.DrawCube(Vector3Constant.zero, (m_collider as BoxCollider).size);
					break;
				case "SphereCollider":
					Gizmos.DrawSphere(Vector3Constant.zero, (m_collider as SphereCollider).radius);
					break;
				default:
					Gizmos.DrawCube(Vector3Constant.zero, Vector3Constant.one*1.005f);
					break;
			}
		}
	}
}
