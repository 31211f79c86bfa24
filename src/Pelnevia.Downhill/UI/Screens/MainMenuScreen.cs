/*
 * Drives the main menu. Initialization prepares four UIAnim buttons and adds a RoutePreview
 * component at runtime. Showing the menu subscribes to ROUTE_CHANGED, calls
 * RoutePreview.GotoRoutePreview(false) and pops the buttons in after a 0.5 delay. Hiding
 * unsubscribes and pops them out. NextRoute and PreviousRoute step the RouteManager selection by
 * one in either direction, and while the menu is shown, ROUTE_CHANGED calls
 * GotoRoutePreview(true).
 */
using UnityEngine;
using Pelnevia.Framework;
using Pelnevia.Framework.UI.Animation;
using Pelnevia.Downhill.UI.Screens.Helper;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.UI.Screens
{
    public class MainMenuScreen : ScreenBase
    {
        [SerializeField]
        UIAnim m_workshopButton;
        [SerializeField]
        UIAnim m_settingsButton;
        [SerializeField]
        UIAnim m_arrow_L_Button;
        [SerializeField]
        UIAnim m_arrow_R_Button;

        protected override void OnInitialize()
        {
            m_workshopButton.Initialize();
            m_settingsButton.Initialize();
            m_arrow_L_Button.Initialize();
            m_arrow_R_Button.Initialize();

            // The preview component is created here rather than placed on the object beforehand,
            // and it is initialized right after being added.
            var routePreview = gameObject.AddComponent<RoutePreview>();

            routePreview.Initialize();
        }

        protected override float OnShow()
        {
            // Paired with the removal in OnHide, so route changes are handled only while the menu
            // is shown.
            EventManager.AddListener(EventCollection.ROUTE_CHANGED, OnRouteChanged);
            RoutePreview.GotoRoutePreview(false);
            GameTime.CallDelayed(() =>
            {
                // The side buttons pop in over 0.5 and the arrows over a shorter 0.4, all starting
                // after the 0.5 delay.
                m_workshopButton.PopIn(0.5f);
                m_settingsButton.PopIn(0.5f);
                m_arrow_L_Button.PopIn(0.4f);
                m_arrow_R_Button.PopIn(0.4f);
            }, 0.5f);

            return 0.55f;
        }

        protected override float OnHide()
        {
            EventManager.RemoveListener(EventCollection.ROUTE_CHANGED, OnRouteChanged);
            m_workshopButton.PopOut(0.5f);
            m_settingsButton.PopOut(0.5f);
            m_arrow_L_Button.PopOut(0.4f);
            m_arrow_R_Button.PopOut(0.4f);

            return 0.51f;
        }

        public void NextRoute()
        {
            RouteManager.SelectAdjacentRoute( 1);
        }

        public void PreviousRoute()
        {
            RouteManager.SelectAdjacentRoute(-1);
        }

        void OnRouteChanged()
        {
            RoutePreview.GotoRoutePreview(true);
        }
    }
}
