using Pelnevia.Downhill.Tracks;
using Pelnevia.Downhill.Vehicle;
using UnityEngine;

namespace Pelnevia.Downhill.Effects
{
    /// <summary>
    /// Event Particles (eg. Star Particles at Crash Ramp)
    /// </summary>
    public class EventParticles : MonoBehaviour, IEventReceiver
    {
        /// <summary>
        /// The impact argument is ignored. Reset does nothing, so a running effect is not stopped.
        /// </summary>
        public void Trigger(Impact impact)
        {
            GetComponent<ParticleSystem>().Play();
        }

        public void Reset()
        {
        }
    }
}
