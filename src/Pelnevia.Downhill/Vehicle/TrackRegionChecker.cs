/*
 * Feeds a shared GroundInfo with the current track region and this object's normalized position in
 * it. Start creates the GroundInfo and hands it out; entering a region trigger loads that track's
 * data, origin and size; Update maps world position to UV each frame.
 */
using UnityEngine;
using UnityEngine.Assertions;
using Pelnevia.Downhill.Tracks;
using Pelnevia.Downhill.Tracks.Grounds;
using Pelnevia.Framework.Constants;

namespace Pelnevia.Downhill.Vehicle
{
    public class TrackRegionChecker : MonoBehaviour
    {
        GroundInfo m_groundInfo;
        Transform m_transform;

        float m_invDeltaX;
        float m_invDeltaZ;
        float m_minX;
        float m_minZ;

        Vector2 m_uv = Vector2Constant.zero;

        void Start()
        {
            m_transform = transform;
            gameObject.layer = LayerCollection.TrackRegionCheckerLayer;

            // Searching from the parent includes this object's siblings and the parent itself.
            var groundInfoUsers = transform.parent.GetComponentsInChildren<IRequiredGroundInfo>();

            m_groundInfo = new GroundInfo();

            for (var i = 0; i < groundInfoUsers.Length; i++)
            {
                groundInfoUsers[i].groundInfo = m_groundInfo;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Precondition: each trigger this object enters carries a TrackRegionCollider.
            var track = other.GetComponent<TrackRegionCollider>().track;
            m_groundInfo.SetNewTrack(track.terrainMaterial, track.grounds);

            Vector3 trackpos = track.transform.position;

            int sx, sz;
            TrackTerrainHelper.GetTerrainSize(track.terrainSize, out sx, out sz);

            m_minX = trackpos.x;
            m_minZ = trackpos.z;
            // With sx = 100 and origin x 0, world x 25 gives u = 0.25.
            m_invDeltaX = 1f / sx;
            m_invDeltaZ = 1f / sz;
        }

        /// <summary>
        /// Until a region is entered both inverse sizes are 0, so the UV stays (0, 0).
        /// </summary>
        void Update()
        {
            CalculateUVPosition(m_transform.position);
            m_groundInfo.SetSamplePosition(m_uv);
        }

        void CalculateUVPosition(Vector3 pos)
        {
            m_uv.x = (pos.x - m_minX) * m_invDeltaX;
            m_uv.y = (pos.z - m_minZ) * m_invDeltaZ;
        }
    }
}
