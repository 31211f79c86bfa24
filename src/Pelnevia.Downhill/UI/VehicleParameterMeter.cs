/*
 * Builds five labelled progress-bar rows from a template row the first time UpdateGraphics runs.
 * It then sets each bar from the vehicle's normalized locomotion values.
 */
using UnityEngine;
using Pelnevia.Downhill.SaveGame.Parameter;

namespace Pelnevia.Downhill.UI
{
    public class VehicleParameterMeter : MonoBehaviour
    {
        [SerializeField] RectTransform m_rowPrefab = null;
        ProgressBar m_meterSpeed, m_meterAcceleration, m_meterBrakes, m_meterGrip, m_meterHandling;
        bool m_initialized;

        void Initialize()
        {
            // Guards the lazy setup so repeated UpdateGraphics calls do not create duplicate rows.
            if (m_initialized) return;

            // The template stays in the layout but is hidden; only its clones show.
            m_rowPrefab.gameObject.SetActive(false);
            m_meterSpeed = CreateRow("Speed");
            m_meterAcceleration = CreateRow("Acceleration");
            m_meterBrakes = CreateRow("Brakes");
            m_meterGrip = CreateRow("Grip");
            m_meterHandling = CreateRow("Handling");

            m_initialized = true;
        }

        ProgressBar CreateRow(string titleLocaKey)
        {
            RectTransform row = GameObject.Instantiate<RectTransform>(m_rowPrefab);
            row.gameObject.name = titleLocaKey + "_meter";
            row.GetComponentInChildren<TextLocalized>(true).SetID(titleLocaKey);
            // Clones become siblings of the template in creation order; false keeps their local
            // layout values instead of world position.
            row.SetParent(m_rowPrefab.transform.parent, false);
            row.gameObject.SetActive(true);
            // GetComponent returns null if the template has no ProgressBar, and UpdateGraphics
            // would then fail on SetValue.
            return row.GetComponent<ProgressBar>();
        }

        public void UpdateGraphics(VehicleParameter vp)
        {
            Initialize();
            m_meterSpeed.SetValue(vp.NormalizedLocomotionParam.speed);
            m_meterAcceleration.SetValue(vp.NormalizedLocomotionParam.acceleration);
            m_meterBrakes.SetValue(vp.NormalizedLocomotionParam.braking);
            m_meterGrip.SetValue(vp.NormalizedLocomotionParam.grip);
            m_meterHandling.SetValue(vp.NormalizedLocomotionParam.handling);
        }
    }
}
