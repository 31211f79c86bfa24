/*
 * Three camera target priorities: High is 0, Medium 1, Low 2.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Cameras {
    public enum CameraTargetPriority {
        High,
        Medium,
        Low
    };
}
