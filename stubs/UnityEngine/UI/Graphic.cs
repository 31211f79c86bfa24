// Stand-in for Unity's UnityEngine.UI Graphic, MaskableGraphic, Image and Text (the real engine cannot be had here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A visible UI element: its colour; nothing is drawn.</summary>
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_color = Color.white;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform ?? m_gameObject.AddComponent<RectTransform>(); }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>JSON: {"type": "UnityEngine.UI.Image", "m_sprite": "@GUI/Sprites/Icon", "m_color": [1,1,1,1], "m_fillAmount": 1}</summary>
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_sprite;

        [SerializeField]
        private float m_fillAmount = 1f;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        /// <summary>How much of a filled image shows, 0 to 1.</summary>
        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = Mathf.Clamp01(value); }
        }
    }

    /// <summary>JSON: {"type": "UnityEngine.UI.Text", "m_text": "Play"}</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }
}
