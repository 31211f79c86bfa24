// Stand-in for TextMesh Pro's TMPro.TMP_InputField (the real plug-in cannot be had here).
// Keeps the text the code sets and reads; a click selects the field. Typing is not simulated.
// JSON: {"type": "TMPro.TMP_InputField", "m_text": ""}
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        [SerializeField]
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                Select();
            }
        }
    }
}
