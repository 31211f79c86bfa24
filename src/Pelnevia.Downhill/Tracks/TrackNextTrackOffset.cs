/*
 * Draws an editor marker only and has no runtime behaviour. Green 4-unit lines run along the right
 * and up axes and along the back half of the forward axis, while a red front half shows the
 * facing. A translucent white sphere is added while the marker is selected.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	public class TrackNextTrackOffset : MonoBehaviour
	{
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.green;

			Gizmos.DrawLine(transform.position - transform.right * 2, transform.position + transform.right * 2);
			Gizmos.DrawLine(transform.position - transform.up * 2, transform.position + transform.up * 2);
			Gizmos.DrawLine(transform.position - transform.forward * 2, transform.position);

			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position + transform.forward * 2, transform.position);
		}

		private void OnDrawGizmosSelected()
		{
			Gizmos.color = new Color(1, 1, 1, 0.45f);
			Gizmos.DrawSphere(transform.position, 0.5f);
		}
	}
}
