/*
 * An event receiver that clears the attached TextMeshPro text each time it is enabled. Trigger and
 * Reset take no action.
 */
using Pelnevia.Downhill.Vehicle;
using UnityEngine;
using TMPro;

namespace Pelnevia.Downhill.Tracks
{
    public class EventTrackTime : MonoBehaviour, IEventReceiver
    {
        private TextMeshPro     m_textMesh;

        [SerializeField]
        private string m_animatorTriggerName = string.Empty;

        private void OnEnable()
        {
            m_textMesh = GetComponent<TextMeshPro>();
            m_textMesh.text = string.Empty;
        }

        public void Trigger(Impact impact)
        {
        }

        public void Reset()
        {
        }
    }
}
