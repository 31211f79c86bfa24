/*
 * A plain per-player class that turns an impact's strength and duration into a shake of the play
 * camera and a rumble for this player's input. Input must be set before an impact above the
 * thresholds arrives, because the rumble call goes through it.
 */
using Pelnevia.Downhill.Vehicle.Controller;
using Pelnevia.Downhill.Input;
using UnityEngine;

namespace Pelnevia.Downhill.Effects
{
    /// <summary>
    /// Applies impact feedback as camera shake and controller rumble
    /// </summary>
    public class ImpactEffects
    {
        private int m_playerID;
        private InputMethod m_input;
        private IVehicleMovement m_vehicleMovement;

        public ImpactEffects(IVehicleMovement vehicleMovement, int playerID)
        {
            m_vehicleMovement = vehicleMovement;
            m_playerID = playerID;
        }

        public InputMethod Input
        {
            set
            {
                m_input = value;
            }
        }

        public void Impact(float strength, float duration)
        {
            // Only impacts with strength above 0.15 and duration above 0.05 have any effect. The
            // rumble then lasts at least 0.1 seconds.
            if(strength > 0.15f && duration > 0.05f)
            {
                CameraManager.playCamera.Shake(strength, duration);
                m_input.SetRumble(m_playerID, strength, Mathf.Max(0.1f, duration));
            }
        }
    }
}
