/*
 * Holds one prefab reference as serializable data, set through its constructor or the inspector.
 */
using System;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	[Serializable]
	public class TrackParameter
	{
		public GameObject m_prefab;

		public TrackParameter(GameObject prefab)
		{
			m_prefab = prefab;
		}
	}
}
