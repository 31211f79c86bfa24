/*
 * Loads the enabled Route assets from Resources at start-up and tracks which route, and which
 * section of it, is current. Selecting a route, by index offset or by object, resets the section
 * to 0 and raises RouteSelected. Sections then advance through ContinueToNextSection or are set
 * directly with SelectRouteSection. Scene-name lookups read the current route's sections relative
 * to the current section and return null past either end. Preview prefabs are loaded by asset name
 * on first request and cached by route index.
 */
using System;
using System.Collections.Generic;
using Pelnevia.Downhill.Managers;
using Pelnevia.Framework.EventSystem;
using UnityEngine;

namespace Pelnevia.Downhill
{
    public class RouteManager : Manager<RouteManager>
    {
        public static int currentRoute
        {
            get { return Instance.m_currentRoute; }
        }

        public static int routeCount
        {
            get { return Instance.m_routes.Count; }
        }

        public static int currentSection
        {
            get { return Instance.m_currentSection; }
        }

        public static int currentRouteSectionCount
        {
            get { return Instance.m_routes[Instance.m_currentRoute].sectionCount; }
        }

        public static bool ContinueToNextSection()
        {
            // Advances even past the last section; false means the new index equals or exceeds the
            // section count.
            return Instance.NextSection();
        }

        public static bool IsLastSection()
        {
            // With 4 sections, this is true only when the current section is 3.
            return (Instance.m_routes[Instance.m_currentRoute].sectionCount - Instance.m_currentSection) == 1;
        }

        public static string GetCurrentSectionScene()
        {
            Route current = Instance.m_routes[Instance.m_currentRoute];
            return current.GetSectionSceneName(Instance.m_currentSection);
        }

        public static string GetPreviousSectionScene()
        {
            Route current = Instance.m_routes[Instance.m_currentRoute];
            if (Instance.m_currentSection > 0)
            {
                return current.GetSectionSceneName(Instance.m_currentSection - 1);
            }

            // Null at section 0, which has no previous section.
            return null;
        }

        public static string GetNextSectionScene()
        {
            Route current = Instance.m_routes[Instance.m_currentRoute];
            if (Instance.m_currentSection < (current.sectionCount - 1))
            {
                return current.GetSectionSceneName(Instance.m_currentSection + 1);
            }

            // Null at the last section, such as section 3 of 4.
            return null;
        }

        public static void GetPreviewPrefab(int index, out GameObject prefab)
        {
            // The first call for an index loads and caches the prefab; an index with no matching
            // preview asset throws.
            prefab = Instance.GetOrLoadPreviewPrefab(index);
        }

        public static void SelectAdjacentRoute(int offset)
        {
            Instance.SelectAsCurrentRoute(GetRouteIndexWithOffset(offset));
        }

        public static void SelectRoute(Route route)
        {
            Instance.SelectAsCurrentRoute(route);
        }

        public static Route GetRoute(int index)
        {
            return Instance.m_routes[index];
        }

        public static Route GetRoute(string name)
        {
            // Matches by RouteName and returns the first match, or null when no route matches.
            return Instance.m_routes.Find((Route n) =>
            {
                return n.RouteName.Equals(name);
            });
        }

        public static Route GetCurrentRoute()
        {
            return Instance.m_routes[currentRoute];
        }

        public static int GetRouteIndexWithOffset(int indexOffset)
        {
            int currentRoute = Instance.m_currentRoute;
            int routeCount = RouteManager.routeCount;

            // A single routeCount is added or subtracted, so the result stays in range only while
            // the offset's magnitude is below routeCount. With 5 routes, offset 1 from route 4
            // gives 0, and offset -1 from route 0 gives 4.
            int index = currentRoute + indexOffset;
            if (index < 0)
            {
                index += routeCount;
            }

            if (index >= routeCount)
            {
                index -= routeCount;
            }

            return index;
        }

        public static bool SelectRouteSection(int sectionIndex)
        {
            // Indices at or past sectionCount are refused and leave the current section unchanged.
            if (sectionIndex < Instance.m_routes[Instance.m_currentRoute].sectionCount)
            {
                Instance.m_currentSection = sectionIndex;
                return true;
            }

            return false;
        }

        private void SelectAsCurrentRoute(int index)
        {
            m_currentRoute = index;
            // Every route change restarts at its first section before listeners hear
            // RouteSelected.
            m_currentSection = 0;

            EventManager.TriggerEvent(EventCollection.RouteSelected);
        }

        private void SelectAsCurrentRoute(Route route)
        {
            int index = m_routes.FindIndex((Route r) =>
                {
                    // Compares Unity instance IDs, so only the same loaded asset object matches,
                    // not another route with equal data.
                    return r.GetInstanceID() == route.GetInstanceID();
                }
            );

            SelectAsCurrentRoute(index);
        }

        protected override void Initialize()
        {
            LoadRoutes();
            // Capacity matches the route count because previews are keyed by route index.
            m_previewPrefabs = new Dictionary<int, GameObject>(m_routes.Count);

            // Replaces the -1 field defaults, making the first loaded route current without
            // raising RouteSelected.
            m_currentRoute = 0;
            m_currentSection = 0;
        }

        private void LoadRoutes()
        {
            m_routes = new List<Route>();
            m_routes.AddRange(Resources.LoadAll<Route>(ResourceCollection.Routes.All));
            // Disabled routes are dropped after loading, so every route index counts enabled
            // routes only.
            m_routes.RemoveAll((Route r) =>
                {
                    return r.enabled == false;
                }
            );
        }

        private bool NextSection()
        {
            ++m_currentSection;
            return (m_currentSection < m_routes[m_currentRoute].sectionCount);
        }

        private GameObject GetOrLoadPreviewPrefab(int index)
        {
            GameObject prefab = null;
            if (!m_previewPrefabs.TryGetValue(index, out prefab))
            {
                // The path comes from the asset's name, not its RouteName, so the preview must
                // match the asset file name.
                prefab = Resources.Load<GameObject>(ResourceCollection.Routes.Preview(m_routes[index].name));
                if (prefab == null)
                {
                    throw new Exception("Failed to get preview for '" + m_routes[index].name + "'. Every route needs a preview-prefab with the same name next to it.");
                }
                m_previewPrefabs.Add(index, prefab);
            }

            return prefab;
        }

        private int m_currentRoute = -1;
        private List<Route> m_routes;
        private int m_currentSection = -1;
        private Dictionary<int, GameObject> m_previewPrefabs;
    }
}
