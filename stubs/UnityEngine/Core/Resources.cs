// Stand-in for Unity's UnityEngine.Resources (the real engine cannot be had here): JSON assets under Assets/Resources.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return AssetLoader.Load(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>The asset at the path as that type: for a prefab, its root object or the root's component.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = AssetLoader.Load(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return go.GetComponent(systemTypeInstance);
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        /// <summary>Every asset of that type in the folder and its sub-folders.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return AssetLoader.AssetPaths(path).Select(p => Load(p, typeof(T))).OfType<T>().ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { m_done = true };
        }
    }
}
