// Stand-in for what Unity's pointer and renderer do with the UI (the real engine cannot be had here):
// the host's "click OBJECTNAME" and "screen" commands use it.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class UIStandIn
    {
        private static readonly Regex s_tags = new Regex("<[^>]*>");

        #region click

        /// <summary>
        /// Taps the active UI object with that name (or path ending, "Panel/Button") as a pointer would
        /// (if there is none, presses the immediate-mode GUI button of that text):
        /// enter, down, up, click, exit. Of several matches the last in hierarchy order (drawn on top) is taken.
        /// False without an EventSystem, or if no such object can take a click (no click handler on it or above it, under no enabled canvas,
        /// behind a CanvasGroup that does not block raycasts, or a selectable that is not interactable).
        /// </summary>
        public static bool Click(string objectName)
        {
            EventSystem es = EventSystem.current;
            GameObject target = SceneRegistry.LiveObjects().LastOrDefault(go => go.activeInHierarchy && NameMatches(go, objectName) && CanBeClicked(go));
            if (target == null && GUILayout.Press(objectName))
            {
                return true;
            }
            if (es == null || target == null)
            {
                return false;
            }
            PointerEventData data = new PointerEventData(es);
            data.button = PointerEventData.InputButton.Left;
            data.position = target.transform.position;
            data.pressPosition = data.position;
            data.pointerEnter = target;
            ForEachAncestor(target, go => ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler));

            // A press elsewhere than on the selection clears it; a Selectable selects itself on pointer down.
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject)
            {
                es.SetSelectedGameObject(null, data);
            }
            data.eligibleForClick = true;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (pressed == null)
            {
                pressed = clickHandler;
            }
            data.pointerPress = pressed;
            data.clickCount = 1;

            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            bool clicked = pressed != null && pressed == clickHandler && data.eligibleForClick;
            if (clicked)
            {
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
            data.pointerPress = null;
            data.eligibleForClick = false;

            data.pointerEnter = null;
            if (target != null)
            {
                ForEachAncestor(target, go => ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler));
            }
            return clicked;
        }

        private static bool NameMatches(GameObject go, string path)
        {
            string[] parts = path.Trim('/').Split('/');
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        private static bool CanBeClicked(GameObject go)
        {
            if (!UnderEnabledCanvas(go) || !CanvasGroup.GroupsAllow(go, true))
            {
                return false;
            }
            GameObject handler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (handler == null)
            {
                return false;
            }
            Selectable selectable = handler.GetComponent<Selectable>();
            return selectable == null || !selectable.IsActive() || selectable.IsInteractable();
        }

        private static bool UnderEnabledCanvas(GameObject go)
        {
            bool found = false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null)
                {
                    if (!canvas.enabled)
                    {
                        return false;
                    }
                    found = true;
                }
            }
            return found;
        }

        private static void ForEachAncestor(GameObject go, System.Action<GameObject> action)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                action(t.gameObject);
            }
        }

        #endregion

        #region hit test

        /// <summary>
        /// What Unity's graphic raycaster finds under a screen point (pixels, origin bottom left): the active, enabled
        /// Graphic drawn on top (last in hierarchy order) whose rect holds the point, under an enabled canvas and not
        /// behind a CanvasGroup that lets the pointer through; null if none.
        /// </summary>
        public static GameObject Raycast(Vector2 screenPosition)
        {
            return SceneRegistry.LiveObjects().LastOrDefault(go => go.activeInHierarchy && go.GetComponents<Graphic>().Any(g => g.enabled)
                && UnderEnabledCanvas(go) && CanvasGroup.GroupsAllow(go, true) && Contains(go.transform as RectTransform, screenPosition));
        }

        /// <summary>Whether the rect holds the screen point: the root canvas spans the screen, scaled by its scale factor.</summary>
        private static bool Contains(RectTransform rt, Vector2 screenPosition)
        {
            Canvas root = rt != null ? rt.GetComponentsInParent<Canvas>().LastOrDefault(c => c.enabled) : null;
            RectTransform canvasRect = root != null ? root.transform as RectTransform : null;
            if (canvasRect == null)
            {
                return false;
            }
            Vector2 canvasPoint = canvasRect.rect.min + screenPosition / root.scaleFactor;
            Vector3 world = canvasRect.TransformPoint(canvasPoint);
            return rt.rect.Contains((Vector2)rt.InverseTransformPoint(world));
        }

        #endregion

        #region describe

        /// <summary>
        /// The visible UI as text: for each active root canvas, in hierarchy order, its texts ("..."), images
        /// (&lt;name WIDTHxHEIGHT&gt;, the size they are drawn at) and selectables ([name], "(disabled)" when not
        /// interactable, "&gt;" before the selected one). Elements that are disabled or fully transparent (colour or
        /// CanvasGroup alpha) are left out. Then the immediate-mode GUI of the last OnGUI pass ("gui": [buttons], "labels").
        /// </summary>
        public static string Describe()
        {
            StringBuilder sb = new StringBuilder();
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            foreach (GameObject go in SceneRegistry.LiveObjects())
            {
                Canvas canvas = go.GetComponent<Canvas>();
                if (canvas != null && canvas.isActiveAndEnabled && canvas.isRootCanvas)
                {
                    sb.Append("canvas ").Append(PathOf(go)).Append('\n');
                    DescribeTree(go, selected, sb);
                }
            }
            if (GUILayout.lastPass.Count > 0)
            {
                sb.Append("gui\n");
                foreach (string control in GUILayout.lastPass)
                {
                    sb.Append("  ").Append(control).Append('\n');
                }
            }
            return sb.ToString();
        }

        private static void DescribeTree(GameObject go, GameObject selected, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            Canvas canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return;
            }
            float alpha = CanvasGroup.GroupAlpha(go);
            if (alpha > 0.001f)
            {
                foreach (Component c in go.GetComponents<Component>())
                {
                    string line = DescribeComponent(c, alpha, go == selected);
                    if (line != null)
                    {
                        sb.Append("  ").Append(line).Append('\n');
                    }
                }
            }
            foreach (Transform child in go.transform)
            {
                DescribeTree(child.gameObject, selected, sb);
            }
        }

        private static string DescribeComponent(Component c, float alpha, bool isSelected)
        {
            string text = null;
            if (c is Text uiText && uiText.isActiveAndEnabled && uiText.color.a * alpha > 0.001f)
            {
                text = uiText.text;
            }
            else if (c is TMP_Text tmpText && tmpText.isActiveAndEnabled && tmpText.color.a * alpha > 0.001f)
            {
                text = tmpText.text;
            }
            if (text != null)
            {
                text = Plain(text);
                return text.Length > 0 ? "\"" + text + "\"" : null;
            }
            if (c is Image image && image.isActiveAndEnabled && image.color.a * alpha > 0.001f)
            {
                Rect rect = image.rectTransform.rect;
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "<{0} {1:0}x{2:0}>", c.name, rect.width, rect.height);
            }
            if (c is Selectable s && s.isActiveAndEnabled)
            {
                string line = (isSelected ? "> [" : "[") + c.name;
                if (c is TMP_InputField field)
                {
                    line += ": \"" + Plain(field.text) + "\"";
                }
                return line + "]" + (s.IsInteractable() ? "" : " (disabled)");
            }
            return null;
        }

        private static string Plain(string text)
        {
            return s_tags.Replace(text, "").Replace("\r", "").Replace("\n", " | ").Trim();
        }

        private static string PathOf(GameObject go)
        {
            List<string> names = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                names.Insert(0, t.name);
            }
            return string.Join("/", names);
        }

        #endregion
    }
}
