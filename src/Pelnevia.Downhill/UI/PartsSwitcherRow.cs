/*
 * One row of the parts switcher: a localized part-type title, a localized current-part name, and
 * next and previous buttons whose handlers the owner supplies.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelnevia.Downhill.UI
{
    public class PartsSwitcherRow : MonoBehaviour
    {
        [SerializeField]
        private TextLocalized m_typeLabel;

        [SerializeField]
        private TextLocalized m_partLabel;

        [SerializeField]
        private Button m_nextButton;

        [SerializeField]
        private Button m_prevButton;

        public void Initialize(string titleKey)
        {
            m_typeLabel.SetID(titleKey);
        }

        public void UpdatePartName(string partKey)
        {
            m_partLabel.SetID(partKey);
        }

        /// <summary>
        /// Write-only; each assignment adds another listener rather than replacing the last, so
        /// assigning twice runs both.
        /// </summary>
        public UnityAction OnNextButton
        {
            set
            {
                m_nextButton.onClick.AddListener(value);
            }
        }

        public UnityAction OnPrevButton
        {
            set
            {
                m_prevButton.onClick.AddListener(value);
            }
        }
    }
}
