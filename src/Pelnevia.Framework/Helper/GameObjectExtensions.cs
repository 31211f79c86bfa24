using UnityEngine;

// In the root namespace of the maker's code, so that every Pelnevia.* script sees these extensions: their callers
// import no common framework namespace.
namespace Pelnevia
{
    public static class GameObjectExtensions
    {
        /// <summary>The object's component of type <typeparamref name="T"/>; if it has none and <paramref name="addIfMissing"/> is set, one is added.</summary>
        public static T GetComponent<T>(this GameObject gameObject, bool addIfMissing) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            if (component == null && addIfMissing)
            {
                component = gameObject.AddComponent<T>();
            }
            return component;
        }

        /// <summary>Disables every component of type <typeparamref name="T"/> on the object and its children, inactive ones included.</summary>
        public static void DisableComponentsInChildren<T>(this GameObject gameObject) where T : Behaviour
        {
            SetComponentsInChildrenEnabled<T>(gameObject, false);
        }

        /// <summary>Enables every component of type <typeparamref name="T"/> on the object and its children, inactive ones included.</summary>
        public static void EnableComponentsInChildren<T>(this GameObject gameObject) where T : Behaviour
        {
            SetComponentsInChildrenEnabled<T>(gameObject, true);
        }

        private static void SetComponentsInChildrenEnabled<T>(GameObject gameObject, bool enabled) where T : Behaviour
        {
            T[] components = gameObject.GetComponentsInChildren<T>(true);
            for (int i = 0; i < components.Length; i++)
            {
                components[i].enabled = enabled;
            }
        }
    }
}
