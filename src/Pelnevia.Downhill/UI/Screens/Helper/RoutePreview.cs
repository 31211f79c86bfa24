using System.Collections.Generic;
using UnityEngine;

namespace Pelnevia.Downhill.UI.Screens.Helper
{
    /// <summary>
    /// The routes' previews in the menu scene: one instance of each route's preview prefab, side by side
    /// <c>MENU_ROUTE_PREVIEW_DISTANCE</c> apart on x, where the menu camera scrolls to them.
    /// The main menu screen creates it; <see cref="GotoRoutePreview"/> brings the camera to the current route's preview.
    /// </summary>
    public class RoutePreview : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize. GotoRoutePreview reads it, so it may only be called after Initialize.
        /// The last instance initialized wins.
        /// </summary>
        private static RoutePreview s_instance = null;

        private List<GameObject> m_previews;

        /// <summary>
        /// The preview of the current route, as of the last <see cref="GotoRoutePreview"/>.
        /// </summary>
        public static GameObject CurrentPreview
        {
            get;
            private set;
        }

        /// <summary>
        /// Places the preview of every route in the menu scene.
        /// </summary>
        public void Initialize()
        {
            s_instance = this;

            // One preview per route with list index equal to route index, which GotoRoutePreview
            // relies on.
            m_previews = new List<GameObject>(RouteManager.routeCount);
            for (int i = 0; i < RouteManager.routeCount; i++)
            {
                GameObject prefab;
                RouteManager.GetPreviewPrefab(i, out prefab);

                GameObject preview = Instantiate(prefab);
                // The offset is added to the prefab's own position. For example, route 2 with a
                // distance of 50 sits 100 units along x from where the prefab was placed.
                preview.transform.position = prefab.transform.position + new Vector3(i * ParameterCollection.MENU_ROUTE_PREVIEW_DISTANCE, 0f, 0f);
                m_previews.Add(preview);
            }
        }

        /// <summary>
        /// Makes the current route's preview the <see cref="CurrentPreview"/> and moves the menu camera to it,
        /// scrolling softly or at once.
        /// </summary>
        public static void GotoRoutePreview(bool softScrolling)
        {
            // currentRoute must lie in 0..routeCount-1 as counted when Initialize ran.
            CurrentPreview = s_instance.m_previews[RouteManager.currentRoute];
            CameraManager.menuCamera.ScrollToPreview(RouteManager.currentRoute, softScrolling);
        }
    }
}
