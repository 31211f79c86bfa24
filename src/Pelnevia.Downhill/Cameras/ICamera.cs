/*
 * Base camera contract: Unity camera, transform, center point, setup and post-effects switch.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Cameras {
    public interface ICamera {
		Camera camera { get; }

		Transform transform { get; }
		Vector3 center { get; }

		void Initialize();
		void SetPostFX(bool enable);
	}
}
