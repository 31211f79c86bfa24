// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro (the real plug-in cannot be had here).
// JSON: {"type": "TMPro.TextMeshProUGUI", "m_text": "Page 1 / 3", "m_color": [1,1,1,1]}
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>A text with TextMesh Pro's rich-text tags (such as "&lt;#6B0&gt;A&lt;/color&gt;"); nothing is drawn.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [UnityEngine.SerializeField]
        private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }
    }

    /// <summary>A text on a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>A text in the 3D world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
