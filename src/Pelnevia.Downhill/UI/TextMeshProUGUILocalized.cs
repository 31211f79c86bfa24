/*
 * A TextMeshPro UI text that shows the string LocalizationManager returns for a stored key, and
 * refreshes it whenever LOCALIZATION_CHANGED fires.
 */
using Pelnevia.Framework.EventSystem;
using TMPro;
using UnityEngine;

namespace Pelnevia.Downhill.UI
{
    [AddComponentMenu("UI/TextMeshPro - Localized Text (UI)", 11)]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    [SelectionBase]
    public class TextMeshProUGUILocalized: TextMeshProUGUI, ILocalizable
    {
        [SerializeField]
        private string m_locaKeyString = string.Empty;

        public void SetID(string locaKey)
        {
            // Start passes the inspector key through here too, so every key ends up upper-cased
            // before lookup.
            m_locaKeyString = locaKey.ToUpperInvariant();
            UpdateLanguage();
        }

        protected override void Start()
        {
            SetID(m_locaKeyString);

            // ExecuteInEditMode makes Start run in the editor as well; this guard keeps edit-mode
            // instances from registering with the EventManager.
            if (Application.isPlaying)
            {
                EventManager.AddListener(EventCollection.LOCALIZATION_CHANGED, UpdateLanguage);
            }

            base.Start();
        }

        protected override void OnDestroy()
        {
            EventManager.RemoveListener(EventCollection.LOCALIZATION_CHANGED, UpdateLanguage);

            base.OnDestroy();
        }

        /// <summary>
        /// Fetch the current language for display.
        /// </summary>
        public void UpdateLanguage()
        {
            text = LocalizationManager.GetLocalizedString(m_locaKeyString);
        }
    }
}
