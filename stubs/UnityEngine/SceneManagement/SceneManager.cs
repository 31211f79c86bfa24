// Stand-in for Unity's UnityEngine.SceneManagement (the real engine cannot be had here).
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data)
        {
            m_data = data;
        }

        public string name
        {
            get { return m_data?.name; }
        }

        public int buildIndex
        {
            get { return m_data?.buildIndex ?? -1; }
        }

        public bool isLoaded
        {
            get { return m_data != null && m_data.isLoaded; }
        }

        public bool IsValid()
        {
            return m_data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return m_data == null ? new GameObject[0] : m_data.roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_data == b.m_data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_data != b.m_data;
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s == this;
        }

        public override int GetHashCode()
        {
            return m_data?.GetHashCode() ?? 0;
        }
    }

    public static class SceneManager
    {
        public static int sceneCount
        {
            get { return SceneRegistry.s_scenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(SceneRegistry.s_scenes[index]);
        }

        /// <summary>An invalid scene when no loaded scene has that name.</summary>
        public static Scene GetSceneByName(string name)
        {
            return new Scene(SceneRegistry.Find(name));
        }

        /// <summary>Only build index 0 ("gameplay") is in the build: loading it starts the game anew.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex != 0)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            // Unlike Unity, where LoadScene finishes on the next frame, this stub tears down the
            // loaded scenes and rebuilds scene 0 at once, inside the call.
            SceneRegistry.Reset(null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Single mode logs an error and gives null in this stub, whereas Unity loads the scene
            // alone in place of the loaded ones.
            if (mode == LoadSceneMode.Single)
            {
                Debug.LogError("Only additive loading of section scenes is supported by the stand-in.");
                return null;
            }
            return SceneRegistry.LoadAdditive(sceneName);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return SceneRegistry.UnloadAsync(SceneRegistry.Find(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return SceneRegistry.UnloadAsync(SceneRegistry.Find(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return SceneRegistry.UnloadAsync(scene.m_data);
        }
    }
}
