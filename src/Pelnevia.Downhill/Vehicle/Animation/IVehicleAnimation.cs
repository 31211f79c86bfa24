/*
 * Internal vehicle animation contract: per-frame update, reset, pause and play.
 */
using UnityEngine;

namespace Pelnevia.Downhill.Vehicle.Animation {
    interface IVehicleAnimation {
        void UpdateAnimation();
        void Reset();

        void Pause();
        void Play();
    }
}
