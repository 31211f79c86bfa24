// Stand-in for Unity's scene list (the real engine cannot be had here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.StandIn
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool isLoaded = true;

        internal SceneData(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    /// <summary>
    /// The loaded scenes. Scene 0 ("gameplay") is built by the host; other scenes are placeholders read from
    /// Assets/Scenes/NAME.json (a list of root objects in the asset format).
    /// </summary>
    public static class SceneRegistry
    {
        public const string Scene0 = "gameplay";

        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        private static readonly List<KeyValuePair<AsyncOperation, Action>> s_pending = new List<KeyValuePair<AsyncOperation, Action>>();
        private static Action s_buildScene0;
        private static SceneData s_active;
        private static SceneData s_dontDestroy = new SceneData("DontDestroyOnLoad", -1);

        internal static SceneData ActiveSceneData
        {
            get { return s_active; }
            set { s_active = value; }
        }

        public static string ScenesFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes"); }
        }

        /// <summary>Every object of the loaded scenes, depth first in hierarchy order.</summary>
        public static IEnumerable<GameObject> LiveObjects()
        {
            foreach (SceneData scene in s_scenes.Append(s_dontDestroy).ToArray())
            {
                foreach (GameObject root in scene.roots.ToArray())
                {
                    foreach (GameObject go in Walk(root))
                    {
                        yield return go;
                    }
                }
            }
        }

        private static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                foreach (GameObject g in Walk(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>Unloads everything (but objects kept with DontDestroyOnLoad) and builds scene 0 anew.</summary>
        internal static void Reset(Action buildScene0)
        {
            if (buildScene0 != null)
            {
                s_buildScene0 = buildScene0;
            }
            foreach (SceneData scene in s_scenes.ToArray())
            {
                foreach (GameObject root in scene.roots.ToArray())
                {
                    if (root.m_dontDestroyOnLoad)
                    {
                        scene.roots.Remove(root);
                        root.m_scene = s_dontDestroy;
                        s_dontDestroy.roots.Add(root);
                    }
                }
                Unload(scene);
            }
            s_pending.Clear();
            s_active = new SceneData(Scene0, 0);
            s_scenes.Add(s_active);
            s_buildScene0?.Invoke();
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.roots.ToArray())
            {
                Lifecycle.DestroyNow(root);
            }
            scene.isLoaded = false;
            s_scenes.Remove(scene);
            if (s_active == scene)
            {
                s_active = s_scenes.FirstOrDefault();
            }
        }

        /// <summary>The build settings: scene 0, then the placeholder scenes in name order.</summary>
        private static int BuildIndexOf(string name)
        {
            string[] names = Directory.GetFiles(ScenesFolder, "*.json").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray();
            return Array.IndexOf(names, name) + 1;
        }

        internal static SceneData Find(int buildIndex)
        {
            return s_scenes.FirstOrDefault(s => s.buildIndex == buildIndex);
        }

        internal static SceneData Find(string name)
        {
            return s_scenes.FirstOrDefault(s => s.name == name);
        }

        internal static AsyncOperation LoadAdditive(string name)
        {
            string file = Path.Combine(ScenesFolder, name + ".json");
            if (!File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () =>
            {
                SceneData scene = new SceneData(name, BuildIndexOf(name));
                List<GameObject> roots = AssetLoader.LoadSceneObjects(file);
                s_scenes.Add(scene);
                foreach (GameObject root in roots)
                {
                    root.m_scene = scene;
                    scene.roots.Add(root);
                }
                foreach (GameObject root in roots)
                {
                    Lifecycle.BecameLive(root);
                }
            }));
            return op;
        }

        internal static AsyncOperation UnloadAsync(SceneData scene)
        {
            // Unity refuses to unload the last loaded scene; here the unload is accepted, and
            // Unload then leaves s_active null.
            if (scene == null || !scene.isLoaded)
            {
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () =>
            {
                if (scene.isLoaded)
                {
                    Unload(scene);
                }
            }));
            return op;
        }

        /// <summary>Finishes the loads and unloads asked for during the frame.</summary>
        internal static void ProcessLoads()
        {
            // Loads and unloads asked for earlier in the frame all finish here, in that same
            // frame; Unity completes asynchronous scene operations on a later frame.
            foreach (KeyValuePair<AsyncOperation, Action> pending in s_pending.ToArray())
            {
                s_pending.Remove(pending);
                pending.Value();
                pending.Key.m_done = true;
            }
        }
    }
}
