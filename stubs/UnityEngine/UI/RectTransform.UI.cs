// Stand-in for Unity's UnityEngine.RectTransform layout members (the real engine cannot be had here).
//
// The rect of an object is its sizeDelta plus the part of the parent's rect between its anchors; a root
// canvas is as large as the screen (divided by the canvas scale factor). The position is the transform's
// localPosition: anchoredPosition is the pivot's offset from the anchor reference point in the parent's
// rect, so setting it (or the anchors, which keep it) moves localPosition. JSON: {"type":
// "UnityEngine.RectTransform", "m_anchorMin": [0,0], "m_anchorMax": [1,1], "m_sizeDelta": [0,0], "m_pivot": [0.5,0.5]}.
namespace UnityEngine
{
    public partial class RectTransform
    {
        [SerializeField]
        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);

        [SerializeField]
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);

        [SerializeField]
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_anchorMin; }
            set
            {
                Vector2 position = anchoredPosition;
                m_anchorMin = value;
                anchoredPosition = position;
            }
        }

        public Vector2 anchorMax
        {
            get { return m_anchorMax; }
            set
            {
                Vector2 position = anchoredPosition;
                m_anchorMax = value;
                anchoredPosition = position;
            }
        }

        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference(); }
            set
            {
                Vector2 p = AnchorReference() + value;
                localPosition = new Vector3(p.x, p.y, localPosition.z);
            }
        }

        /// <summary>The size beyond the anchors' span; for a root canvas, its whole size.</summary>
        public Vector2 sizeDelta
        {
            get { return RootCanvas() != null ? Size() : m_sizeDelta; }
            set { m_sizeDelta = value; }
        }

        /// <summary>The rectangle in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-Vector2.Scale(m_pivot, size), size);
            }
        }

        private Canvas RootCanvas()
        {
            Canvas canvas = GetComponent<Canvas>();
            return canvas != null && canvas.isRootCanvas ? canvas : null;
        }

        private Vector2 Size()
        {
            Canvas canvas = RootCanvas();
            if (canvas != null)
            {
                return new Vector2(Screen.width, Screen.height) / canvas.scaleFactor;
            }
            RectTransform p = parent as RectTransform;
            Vector2 parentSize = p != null ? p.Size() : Vector2.zero;
            return m_sizeDelta + Vector2.Scale(parentSize, m_anchorMax - m_anchorMin);
        }

        /// <summary>The point in the parent's rect that the anchors and the pivot give; anchoredPosition is relative to it.</summary>
        private Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null || RootCanvas() != null)
            {
                return Vector2.zero;
            }
            Rect parentRect = p.rect;
            Vector2 anchor = m_anchorMin + Vector2.Scale(m_anchorMax - m_anchorMin, m_pivot);
            return parentRect.min + Vector2.Scale(parentRect.size, anchor);
        }
    }
}
