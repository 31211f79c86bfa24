/*
 * Implemented by components that receive a shared GroundInfo; TrackRegionChecker assigns it on
 * Start.
 */
using UnityEngine.Assertions;

namespace Pelnevia.Downhill.Tracks.Grounds {
	public interface IRequiredGroundInfo {
		GroundInfo groundInfo {
			set;
		}
	}
}
