/*
 * Shows clickable markers over the section points of the current route preview. On show, after a
 * 0.7 s delay, it collects the preview's section points, sorts them by section index and pops in
 * one marker per point at 0.1 s intervals, each anchored at the point's viewport position.
 * Clicking a marker selects that route section and raises the route-selected event. Markers are
 * pooled across hides, and a show counter cancels delayed work left from earlier shows.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelnevia.Downhill.UI.Screens.Helper;
using Pelnevia.Framework;
using Pelnevia.Framework.UI.Animation;
using Pelnevia.Framework.EventSystem;
using UnityEngine.UI;
using Pelnevia.Framework.Constants;

namespace Pelnevia.Downhill.UI.Screens
{
    public class RouteScreen : ScreenBase
    {
        [SerializeField]
        private GameObject m_sectionPointPrefab;

        [SerializeField]
        private UIAnim m_closeButton;

        private List<GameObject> m_sectionPoints = new List<GameObject>();

        private List<GameObject> m_sectionPointsPool = new List<GameObject>();

        /// <summary>
        /// Generation counter: delayed callbacks capture its value and act only if no later show
        /// has raised it.
        /// </summary>
        private int m_showCount = 0;

        protected override void OnInitialize()
        {
            m_closeButton.Initialize();

            // The prefab reference is a hidden template; each copy is activated when it is used.
            m_sectionPointPrefab.SetActive(false);
        }

        protected override float OnShow()
        {
            int showCount = ++m_showCount;
            // If the screen is shown, hidden and shown again within 0.7 s, the first callback
            // holds 1 while the counter is 2, so it does nothing.
            GameTime.CallDelayed(() => { if (showCount == m_showCount) CreateSectionPoints(); }, 0.7f);

            m_closeButton.PopIn(0.5f);

            return 1f;
        }

        protected override float OnHide()
        {
            for (int i = 0; i < m_sectionPoints.Count; i++)
            {
                m_sectionPoints[i].GetComponent<UIAnim_Scale>().PopOut(0.1f);
            }

            // Markers go back to the pool without being deactivated; they are reused from the
            // front of the pool.
            m_sectionPointsPool.AddRange(m_sectionPoints);
            m_sectionPoints.Clear();

            m_closeButton.PopOut(0.5f);

            return 0.51f;
        }

        private void CreateSectionPoints()
        {
            if (!isActive) return;

            GameObject routePreviewObject = RoutePreview.CurrentPreview;
            List<PreviewSectionPoint> points = new List<PreviewSectionPoint>(routePreviewObject.GetComponentsInChildren<PreviewSectionPoint>());
            // Sorting by section index makes markers appear in section order, whatever order the
            // hierarchy returns them in.
            points.Sort((x, y) => x.sectionIndex.CompareTo(y.sectionIndex));
            int showCount = m_showCount;

            for (int i = 0; i < points.Count; i++)
            {
                PreviewSectionPoint psp = points[i];

                // The delay is the marker's position in the sorted list times 0.1 s, so four
                // points appear at 0, 0.1, 0.2 and 0.3 s.
                GameTime.CallDelayed(() =>
                {
                    if (showCount == m_showCount) CreatePoint(psp);
                },

                i * 0.1f);
            }
        }

        private void CreatePoint(PreviewSectionPoint psp)
        {
            // Skips points whose preview object has gone by the time the delayed call runs.
            if (!isActive || psp == null || psp.transform == null) return;

            GameObject sectionPoint;
            if (m_sectionPointsPool.Count == 0)
            {
                sectionPoint = Instantiate(m_sectionPointPrefab);
                sectionPoint.transform.SetParent(transform, false);
            }
            else
            {
                sectionPoint = m_sectionPointsPool[0];
                m_sectionPointsPool.RemoveAt(0);
            }

            sectionPoint.SetActive(true);

            Vector3 viewPosition = CameraManager.menuCamera.camera.WorldToViewportPoint(psp.transform.position);
            RectTransform rt = (RectTransform)sectionPoint.transform;
            // Setting both anchors to the viewport point pins the marker's anchor over the
            // section's world position in the menu camera view; the z value is dropped.
            rt.anchorMin = viewPosition;
            rt.anchorMax = viewPosition;

            int sectionIndex = psp.sectionIndex;

            rt.localScale = Vector3Constant.zero;
            sectionPoint.GetComponent<UIAnim_Scale>(true).PopIn(0.5f);

            Button button = sectionPoint.GetComponent<Button>();
            // Pooled markers keep listeners from earlier shows, so these are cleared before the
            // new one is added.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
                {
                    // An out-of-range index is clamped to the last section: with 5 sections, index
                    // 5 becomes 4.
                    if (sectionIndex >= RouteManager.currentRouteSectionCount)
                    {
                        sectionIndex = RouteManager.currentRouteSectionCount - 1;
                        Console.LogWarning("Invalid section index -> too many section points in route prefab?");
                    }

                    RouteManager.SelectRouteSection(sectionIndex);
                    EventManager.TriggerEvent(EventCollection.Meta_RouteSelected);
                });

            m_sectionPoints.Add(sectionPoint);
        }
    }
}
