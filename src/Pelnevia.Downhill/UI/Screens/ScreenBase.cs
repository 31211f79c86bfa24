/*
 * Keeps one static registry of screen instances and runs their show, hide and destroy lifecycle. A
 * screen is loaded from Resources on first request, using a path read by reflection from the
 * ResourceCollection.UI.Screens property named after its type, then placed on the main canvas and
 * initialized with its subscreens. Show and hide return the longest animation time among the
 * screen and its subscreens. Input dispatchers are enabled after the show time and disabled at
 * once on hide, and a hidden screen is deactivated after its hide time unless it was shown again
 * meanwhile. The default selection is set through a delayed, keyed call so that only the latest
 * request applies.
 */
using Pelnevia.Downhill.Analytics;
using Pelnevia.Framework;
using Pelnevia.Framework.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Console = Pelnevia.Framework.Console;

namespace Pelnevia.Downhill.UI.Screens
{
    public abstract class ScreenBase : MonoBehaviour
    {
        /// <summary>
        /// Registry of live screens, created on first use and searched by exact type.
        /// </summary>
        private static List<ScreenBase> m_createdScreens = null;

        /// <summary>
        /// Key of the latest default-selection request; older delayed requests see a different key
        /// and do nothing.
        /// </summary>
        private static int m_setSelectionKey = 0;

        [SerializeField]
        protected GameObject m_defaultSelection = null;

        [SerializeField]
        private List<GameObject> m_subScreenPrefabs;

        private List<ISubScreen> m_subScreens;

        private List<InputUIEventDispatcher> m_eventDispatcher;

        /// <summary>
        /// True from CreateOrShow until Hide or Destroy; delayed callbacks check it so that they do
        /// not act on a screen that has since been hidden.
        /// </summary>
        protected bool isActive
        {
            get;
            private set;
        }

        protected abstract void OnInitialize();

        protected abstract float OnShow();

        protected abstract float OnHide();

        public static void Reboot()
        {
            // Only forgets the registry; screen objects themselves are not destroyed here.
            m_createdScreens = null;
            m_setSelectionKey = 0;
        }

        public static T CreateOrShow<T>(bool onTop = true)
            where T : ScreenBase
        {
            ScreenBase showScreen = null;
            if(m_createdScreens != null)
            {
                // Matches the exact type, so a subclass instance is not returned for its base
                // type.
                showScreen = m_createdScreens.Find(s => s.GetType().Equals(typeof(T)));
            }

            // A screen counts as visited only if it was created now or was inactive, so showing an
            // active screen again is not reported to analytics.
            bool wasInactive = showScreen == null || !showScreen.gameObject.activeSelf;

            if (showScreen != null)
            {
                showScreen.gameObject.SetActive(true);
            }
            else
            {
                showScreen = Create<T>(onTop);
            }

            float showTime = showScreen.Show();
            if (showScreen.m_defaultSelection != null)
            {
                EventSystem.current.SetSelectedGameObject(null);
                // A fresh random key makes any selection still pending from an earlier show stale.
                m_setSelectionKey = UnityEngine.Random.Range(-10000, 10000);
                int key = m_setSelectionKey;
                GameTime.CallDelayed(() => { SetSelection(showScreen, key); }, showTime);
            }

            if(wasInactive)
            {
                AnalyticsReporter.OnScreenVisit(typeof(T).Name);
            }

            // Set after Show, but before its delayed enabling of input runs, so that callback sees
            // the screen as active.
            showScreen.isActive = true;
            return(T)showScreen;
        }

        private static void SetSelection(ScreenBase screen, int key)
        {
            if(key == m_setSelectionKey && screen != null)
            {
                screen.SelectDefaultSelection();
            }
        }

        private static T Create<T>(bool onTop)
            where T : ScreenBase
        {
            GameObject loadedScreen = UnityEngine.Resources.Load<GameObject>(GetPath(typeof(T)));
            if (loadedScreen == null)
            {
                Console.LogException(new NullReferenceException(typeof(T).Name + " could not be created, not found in Resources. Check path in [ResourceCollection.UI.Screens] and asset."));
            }

            GameObject obj = Instantiate(loadedScreen);

            Transform screenTransform = obj.transform;
            screenTransform.SetParent(UIManager.MainCanvas.transform, false);
            screenTransform.SetSiblingIndex(UIManager.ScreenSiblingIndex);

            // Moves the new screen down past adjacent screen siblings. With children [background,
            // A, B, new], where A and B are screens, it ends at index 1, just below A.
            if(!onTop)
            {
                int sib = screenTransform.GetSiblingIndex();
                Transform other = null;
                while(sib > 0)
                {
                    other = screenTransform.parent.GetChild(sib - 1);
                    if (other.GetComponent<ScreenBase>() == null)
                        break;
                    obj.transform.SetSiblingIndex(sib - 1);
                    --sib;
                }
            }

            T screenBase = obj.GetComponent<T>();
            if (screenBase == null)
            {
                throw new NullReferenceException("Could not load " + typeof(T).Name + ", it needs a ScreenBase-derived-script attached!");
            }
            // The screen's own OnInitialize runs before any subscreen is created or initialized.
            screenBase.Initialize();
            screenBase.InitializeSubscreens();

            if (m_createdScreens == null) m_createdScreens = new List<ScreenBase>();

            m_createdScreens.Add(screenBase);

            return screenBase;
        }

        private static string GetPath(Type type)
        {
            Type screensType = typeof(ResourceCollection.UI.Screens);
            // The lookup needs a public static property on ResourceCollection.UI.Screens named
            // exactly like the screen type, holding its Resources path.
            PropertyInfo pInfo = screensType.GetProperty(type.Name, BindingFlags.Public | BindingFlags.Static);

            if (pInfo == null)
            {
                Console.LogException(new ArgumentException("Could not find entry for " + type.Name + " asset in ResourceCollection.UI.Screens"));
            }

            string value = (string)pInfo.GetValue(null, null);
            return value;
        }

        public static void Hide<T>()
            where T : ScreenBase
        {
            if (m_createdScreens != null)
            {
                ScreenBase hideScreen = m_createdScreens.Find(s => s.GetType().Equals(typeof(T)));
                if (hideScreen != null)
                {
                    // Cleared before hiding, so the delayed enabling of input from an earlier Show
                    // is skipped.
                    hideScreen.isActive = false;

                    float hideTime = hideScreen.Hide();
                    // Deactivation waits for the hide animations; DisableWhenInactive does nothing
                    // if the screen was shown again during that time.
                    GameTime.CallDelayed(() => { hideScreen.DisableWhenInactive(); }, hideTime);
                }
            }
            else Console.LogWarning("{0} could not be hidden, because it has not yet been created or already destroyed", typeof(T).Name);
        }

        public static void Destroy<T>()
            where T : ScreenBase
        {
            if (m_createdScreens != null)
            {
                // Every registered instance of the exact type is removed and destroyed.
                List<ScreenBase> destroyingScreens = m_createdScreens.FindAll(s => s.GetType().Equals(typeof(T)));
                if (destroyingScreens.Count > 0)
                {
                    for (int i = 0; i < destroyingScreens.Count; ++i)
                    {
                        destroyingScreens[i].isActive = false;
                        m_createdScreens.Remove(destroyingScreens[i]);
                        Destroy(destroyingScreens[i].gameObject);
                    }
                }
                else Console.LogWarning("{0} could not be removed, because it has not yet been created or already destroyed", typeof(T).Name);
            }
            else Console.LogWarning("{0} could not be removed, because it has not yet been created or already destroyed", typeof(T).Name);
        }

        private void Initialize()
        {
            m_eventDispatcher = new List<InputUIEventDispatcher>();
            // Includes dispatchers on inactive children, so they can be switched together later.
            GetComponentsInChildren<InputUIEventDispatcher>(true, m_eventDispatcher);

            OnInitialize();
        }

        private void SetInteractiveComponents(bool active)
        {
            for (int i = 0; i < m_eventDispatcher.Count; i++)
            {
                m_eventDispatcher[i].SetActive(active);
            }
        }

        private void InitializeSubscreens()
        {
            m_subScreens = new List<ISubScreen>();
            // All subscreens are instantiated before any is initialized, so each Initialize runs
            // with its siblings already present.
            for (int i = 0; i < m_subScreenPrefabs.Count; ++i)
            {
                GameObject obj = Instantiate(m_subScreenPrefabs[i]);
                obj.transform.SetParent(this.transform, false);
                obj.transform.SetAsLastSibling();

                ISubScreen subScreen = obj.GetComponent<ISubScreen>();
                m_subScreens.Add(subScreen);
            }

            for (int i = 0; i < m_subScreens.Count; ++i)
            {
                m_subScreens[i].Initialize();
            }
        }

        private float Show()
        {
            float time = OnShow();
            for (int i = 0; i < m_subScreens.Count; ++i)
            {
                // The screen takes the longest of its own and its subscreens' show times: 0.1 and
                // 0.5 give 0.5.
                time = Mathf.Max(time, m_subScreens[i].OnShow());
            }

            // Input stays off until the show animations end, and is enabled only if the screen is
            // still active by then.
            GameTime.CallDelayed(() => {
                if (isActive)
                {
                    SetInteractiveComponents(true);
                }
            }, 
            time);

            return time;
        }

        private float Hide()
        {
            float time = OnHide();
            for (int i = 0; i < m_subScreens.Count; ++i)
            {
                time = Mathf.Max(time, m_subScreens[i].OnHide());
            }

            // Input is disabled at once rather than after the hide animations.
            SetInteractiveComponents(false);

            return time;
        }

        private void DisableWhenInactive()
        {
            // The null check covers a screen destroyed before this delayed call runs.
            if (this != null && !isActive)
                gameObject.SetActive(false);
        }

        protected void SelectDefaultSelection()
        {
            StartCoroutine(SetSelectionWithHighlightWorkaround());
        }

        private IEnumerator SetSelectionWithHighlightWorkaround()
        {
            EventSystem.current.SetSelectedGameObject(null);
            yield return null;
            yield return null;//Two frames are required for it to be set correctly
            EventSystem.current.SetSelectedGameObject(m_defaultSelection);
        }
    }
}
