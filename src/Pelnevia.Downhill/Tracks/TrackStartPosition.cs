/*
 * Snaps the object onto the ground when it awakes, in edit mode and in play. It casts down up to 5
 * units against the Ground layer, ignoring triggers, and on a hit places the object 0.1 above the
 * hit point. If nothing is hit the position stays as it is.
 */
using Pelnevia.Framework.Constants;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	[ExecuteInEditMode]
	public class TrackStartPosition : MonoBehaviour
	{
		private int m_layerMask;

		private void Awake()
		{
			m_layerMask = LayerMask.GetMask(LayerCollection.Ground);
			RaycastHit hitInfo;
			if (Physics.Raycast(transform.position, Vector3Constant.down, out hitInfo, 5, m_layerMask, QueryTriggerInteraction.Ignore))
			{
				transform.position = hitInfo.point + Vector3Constant.up * 0.1f;
			}
		}
	}
}
