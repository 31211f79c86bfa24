// Stand-in for Unity's UnityEngine.Light (the real engine cannot be had here): nothing is lit; the light keeps its colour and intensity.
//
// In a prefab: { "type": "UnityEngine.Light", "m_color": [1, 0.95, 0.8, 1], "m_intensity": 1.2 }
namespace UnityEngine
{
    public class Light : Behaviour
    {
        [SerializeField] private Color m_color = Color.white;
        [SerializeField] private float m_intensity = 1f;

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public float intensity
        {
            get { return m_intensity; }
            set { m_intensity = Mathf.Max(0f, value); }
        }
    }
}
