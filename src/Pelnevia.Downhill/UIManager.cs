/*
 * Instantiates the master UI prefab once at start-up, keeps its Canvas and the sibling index of
 * its ScreenPlaceholder child, and loads overlays from Resources on demand. Each overlay type maps
 * to a path read by reflection from the static property of ResourceCollection.UI.Overlays that has
 * the enum value's name. The created instance is parented under the main canvas and cached per
 * type. Showing goes through SetOverlay, which tracks one active overlay and lets a modal overlay
 * be replaced only by one of higher priority. After the splash hides, the feedback overlay is
 * created, and the update notifier five seconds later, when the game config enables them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Pelnevia.Downhill.Managers;
using Pelnevia.Downhill.SaveGame;
using Pelnevia.Downhill.UI;
using Pelnevia.Framework;
using Pelnevia.Framework.EventSystem;
using UnityEngine;

namespace Pelnevia.Downhill
{
    public class UIManager : Manager<UIManager>
    {
        public static Canvas MainCanvas
        {
            get { return Instance.m_mainCanvas; }
        }

        public static int ScreenSiblingIndex
        {
            get;
            private set;
        }

        public static bool ModalPopupActive
        {
            get {
                // All three checks must hold, so an overlay still stored as ActiveOverlay stops
                // blocking once it is not modal or its IsActive turns false.
                return (Instance.ActiveOverlay != null && Instance.ActiveOverlay.IsModal && Instance.ActiveOverlay.IsActive);
            }
        }

        private IOverlay ActiveOverlay
        {
            set;
            get;
        }

        protected override void Initialize()
        {
            GameObject uiPrefab = Resources.Load(ResourceCollection.UI.Base.MasterUI) as GameObject;
            if(uiPrefab == null) {
                Framework.Console.LogException(new NullReferenceException("Master UI could not be created, not found in Resources. Check path in [ResourceCollection.UI.Base] and asset."));
            }

            m_overlays = new Dictionary<ResourceCollection.UI.Overlays.Types, IOverlay>();

            uiPrefab = GameObject.Instantiate(uiPrefab);

            m_mainCanvas = uiPrefab.GetComponentInChildren<Canvas>();
            // Find matches the placeholder by name among the canvas transform's children.
            ScreenSiblingIndex = m_mainCanvas.transform.Find("ScreenPlaceholder").GetSiblingIndex();

            EventManager.AddListener(EventCollection.SplashHidden, new UnityEngine.Events.UnityAction(OnHideSplash));
        }

        public static void ShowOverlay(ResourceCollection.UI.Overlays.Types type)
        {
            Instance.SetOverlay(type, true);
        }

        public static void HideOverlay(ResourceCollection.UI.Overlays.Types type)
        {
            Instance.SetOverlay(type, false);
        }

        public static void AddOverlay(ResourceCollection.UI.Overlays.Types type)
        {
            // Creates and caches the overlay without calling OnShow, so it does not become the
            // active overlay.
            Instance.GetOrCreateOverlay(type);
        }

        private void OnHideSplash()
        {
            if (GameConfig.ActiveConfig.feedbackUI)
            {
                GetOrCreateOverlay(ResourceCollection.UI.Overlays.Types.FeedbackUI);
            }

            if(GameConfig.ActiveConfig.updateNotification)
            {
                // GameTime's delayed call creates the update notifier five seconds after the
                // splash hides.
                GameTime.CallDelayed(() => {
                    GetOrCreateOverlay(ResourceCollection.UI.Overlays.Types.UpdateNotifier);
                }, 5f);
            }
        }

        private void SetOverlay(ResourceCollection.UI.Overlays.Types type, bool show)
        {
            if(show) {
                IOverlay overlay = GetOrCreateOverlay(type);

                //! As this should be a 'rare occasion', our handling is intentionally simple. When a blocking overlay
                // is already active, we can only show another one of higher priority. Importantly, we don't put the
                // previous one onto a "stack" to be shown later - we just close it.
                if (ModalPopupActive) {
                    // Equal priority does not replace: a second modal overlay at the same priority
                    // is dropped, and the current one stays.
                    if(overlay.Priority > ActiveOverlay.Priority) {
                        ActiveOverlay.OnHide();
                    }
                    else {
                        return;
                    }
                }
                
                overlay.OnShow();
                // Non-modal overlays also become ActiveOverlay, but ModalPopupActive ignores them
                // because IsModal is false.
                ActiveOverlay = overlay;
            }
            else if(m_overlays.ContainsKey(type)) {
                // Hiding leaves ActiveOverlay unchanged; a type never created is ignored.
                m_overlays[type].OnHide();
            }
        }

        private void OnOverlayClose(IOverlay instance)
        {
            // Clears the reference only when the closing overlay is the tracked one, so closing an
            // older overlay leaves the current one set.
            if(ActiveOverlay == instance) {
                ActiveOverlay = null;
            }
        }

        private IOverlay GetOrCreateOverlay(ResourceCollection.UI.Overlays.Types type)
        {
            IOverlay overlay = null;
            if(!m_overlays.TryGetValue(type, out overlay)) {
                GameObject prefab = Resources.Load(GetOverlayResourcePath(type)) as GameObject;
                GameObject instance = GameObject.Instantiate(prefab);
                // False keeps the prefab's local layout rather than its world position under the
                // canvas.
                instance.transform.SetParent(MainCanvas.transform, false);

                overlay = instance.GetComponent<IOverlay>();
                // Caching per type lets later calls reuse this instance without loading the prefab
                // again.
                m_overlays.Add(type, overlay);
            }

            return overlay;
        }

        private static string GetOverlayResourcePath(ResourceCollection.UI.Overlays.Types type)
        {
            Type T = typeof(ResourceCollection.UI.Overlays);
            // The enum value's name must equal a public static property name; for
            // Types.FeedbackUI, the property FeedbackUI supplies the path.
            PropertyInfo property = T.GetProperty(type.ToString(), BindingFlags.Public | BindingFlags.Static);
            if(property == null) {
                Framework.Console.LogException(new System.ArgumentException("Could not find entry for " + type.ToString() + " asset in ResourceCollection.UI.Overlays"));
            }

            return (string)property.GetValue(null, null);
        }
        
        private Canvas m_mainCanvas;
        private Dictionary<ResourceCollection.UI.Overlays.Types, IOverlay> m_overlays;
	}
}
