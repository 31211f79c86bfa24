/*
 * Builds a trigger box that covers a track's terrain. CreateRegion makes a new GameObject, stores
 * the track and calls Initialize. Initialize parents the object to the track, sizes the box from
 * the terrain dimensions, centres it on the terrain and puts it on the track-region layer.
 */
using Pelnevia.Downhill.Tracks;

using UnityEngine;

namespace Pelnevia.Downhill.Tracks
{
	public class TrackRegionCollider : MonoBehaviour
	{
		private Track m_track;

		public static void CreateRegion(Track track)
		{
			var go = new GameObject("TrackRegionCollider");
			var region = go.AddComponent<TrackRegionCollider>();
			region.m_track = track;
			region.Initialize();
		}

		public Track track
		{
			get
			{
				return m_track;
			}
		}

		private void Initialize()
		{
			Transform thisTransform = transform;
			// The parent is set before localPosition so the box is placed relative to the track's
			// origin.
			thisTransform.parent = m_track.transform;

			int terrainWidth, terrainLength;
			TrackTerrainHelper.GetTerrainSize(m_track.terrainSize, out terrainWidth, out terrainLength);

			float terrainHeight = m_track.terrainHeight;

			var collider = this.gameObject.AddComponent<BoxCollider>();
			collider.isTrigger = true;
			// The box is 1.5 times the terrain height. Width 512, height 100 and length 1024 give
			// size (512, 150, 1024) and centre (256, 50, 512), so the box spans local y from -25
			// to 125.
			var colliderSize = new Vector3(terrainWidth, terrainHeight * 1.5f, terrainLength);
			collider.size = colliderSize;
			var localPosition = new Vector3(terrainWidth * 0.5f, terrainHeight * 0.5f, terrainLength * 0.5f);
			thisTransform.localPosition = localPosition;
			gameObject.layer = LayerCollection.TrackRegionLayer;
		}
	}
}
