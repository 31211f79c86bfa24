// Stand-in for Unity's UnityEngine Canvas, CanvasGroup, CanvasRenderer and Sprite (the real engine cannot be had here).
namespace UnityEngine
{
    /// <summary>The root of a UI; nothing is drawn: the host's "screen" command lists its texts and buttons (UIStandIn.Describe).</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        /// <summary>True unless an enabled canvas is above this one.</summary>
        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Screen pixels per UI unit, from the CanvasScaler on the same object (1 without one).</summary>
        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler scaler = GetComponent<UI.CanvasScaler>();
                return scaler != null && scaler.enabled ? scaler.ComputeScaleFactor() : 1f;
            }
        }
    }

    /// <summary>Fades and locks a part of the UI: alpha, and whether its elements can be used or hit by the pointer.</summary>
    public class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_alpha = 1f;

        [SerializeField]
        private bool m_interactable = true;

        [SerializeField]
        private bool m_blocksRaycasts = true;

        public float alpha
        {
            get { return m_alpha; }
            set { m_alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_blocksRaycasts; }
            set { m_blocksRaycasts = value; }
        }

        /// <summary>The product of the alphas of the enabled groups on the object and above it.</summary>
        internal static float GroupAlpha(GameObject go)
        {
            float alpha = 1f;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled)
                    {
                        alpha *= g.m_alpha;
                    }
                }
            }
            return alpha;
        }

        /// <summary>False if an enabled group on the object or above it turns off interaction (or pointer hits).</summary>
        internal static bool GroupsAllow(GameObject go, bool raycasts)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !(raycasts ? g.m_blocksRaycasts : g.m_interactable))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>The part that would draw a UI element; nothing to keep here.</summary>
    public class CanvasRenderer : Component
    {
    }

    /// <summary>An image asset for UI elements: {"type": "UnityEngine.Sprite"}; only its name matters here.</summary>
    public class Sprite : Object
    {
    }
}
