/*
 * Workshop screen that, when shown, creates or updates the player's instance and places it at an
 * offset from the current route's preview position. It wires the parts switcher to the parameter
 * meter. The config panel pops in after a delay while the close button pops in at once. While the
 * screen is shown, each WORKSHOP_OPENED event places the player again.
 */
using UnityEngine;
using Pelnevia.Framework.UI.Animation;
using Pelnevia.Downhill.Players;
using Pelnevia.Framework.EventSystem;

namespace Pelnevia.Downhill.UI.Screens
{
    public class WorkshopScreen : ScreenBase
    {
        [SerializeField] UIAnim m_closeButton = null;
        [SerializeField] UIAnim m_configPanel = null;
        IPlayer m_player = null;

        protected override void OnInitialize()
        {
            m_closeButton.Initialize();
            m_configPanel.Initialize();
        }

        protected override float OnShow()
        {
            EventManager.AddListener(EventCollection.WORKSHOP_OPENED, SetPlayerPosition);

            m_player = PlayerManager.player;
            m_player.CreateOrUpdateInstance(false);
            m_player.Show();
            // Placed right away, and again on every WORKSHOP_OPENED event while the screen is
            // shown.
            SetPlayerPosition();

            CreateBikeConfigureGUI();

            // Snapping the panel out with zero duration makes the delayed PopIn start from hidden,
            // even if it was visible before.
            m_configPanel.PopOut(0.0f);
            Pelnevia.Framework.GameTime.CallDelayed(() => m_configPanel.PopIn(0.5f), 1.0f);
            m_closeButton.PopIn(0.5f);

            return 1.1f;
        }

        protected override float OnHide()
        {
            EventManager.RemoveListener(EventCollection.WORKSHOP_OPENED, SetPlayerPosition);
            m_configPanel.PopOut(0.5f);
            m_closeButton.PopOut(0.5f);

            return 0.51f;
        }

        void SetPlayerPosition()
        {
            Transform playerTransform = m_player.instance.playerTransform;
            // x moves one preview distance per route index, minus 0.78; for route 2 it is 2 ×
            // MENU_ROUTE_PREVIEW_DISTANCE − 0.78. y is 3 above the workshop height and z is fixed
            // at −9.75.
            playerTransform.position = new Vector3(RouteManager.currentRoute * ParameterCollection.MENU_ROUTE_PREVIEW_DISTANCE - 0.78f, ParameterCollection.MENU_WORKSHOP_HEIGHT + 3.0f, -9.75f);
            playerTransform.rotation = Quaternion.Euler(0, 210, 0);
        }

        void CreateBikeConfigureGUI()
        {
            // Takes the first PartsSwitcher and VehicleParameterMeter under this screen and lets
            // the switcher drive the meter for the current player.
            PartsSwitcher partsSwitcher = GetComponentInChildren<PartsSwitcher>();
            VehicleParameterMeter parameterMeter = GetComponentInChildren<VehicleParameterMeter>();
            partsSwitcher.Setup(parameterMeter, m_player);
        }
    }
}
