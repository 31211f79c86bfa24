// Stand-in for Unity's UnityEngine.GameObject (the real engine cannot be had here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal SceneData m_scene;
        internal bool m_dontDestroyOnLoad;
        private Transform m_transform;

        /// <summary>
        /// Any value is accepted here; Unity allows only layers 0 to 31 and logs an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>An editor flag (static batching); kept, with no renderer to batch.</summary>
        public bool isStatic { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneRegistry.ActiveSceneData)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        /// <summary>Creates an object in a scene, or as part of an asset when the scene is null.</summary>
        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_scene = scene;
            Transform t = new Transform();
            Attach(t);
            m_transform = t;
            scene?.roots.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        internal void ReplaceTransform(Transform t)
        {
            m_components[m_components.IndexOf(m_transform)] = t;
            t.m_gameObject = this;
            m_transform = t;
        }

        /// <summary>An asset object (a loaded prefab) is in no scene and runs no scripts.</summary>
        internal bool isLive
        {
            get { return m_scene != null || (m_transform.parent != null && m_transform.parent.gameObject.isLive); }
        }

        internal SceneData sceneData
        {
            get { return m_transform.root.gameObject.m_scene; }
        }

        public Scene scene
        {
            get { return new Scene(sceneData); }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            Lifecycle.ActiveChanged(this, wasActive);
        }

        public bool CompareTag(string value)
        {
            // An undefined tag simply compares false here, where Unity reports an error for it.
            return tag == value;
        }

        #region components

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return AddComponent(componentType, null);
        }

        /// <summary>Adds a component whose members <paramref name="fill"/> sets before its Awake, as the editor's inspector does.</summary>
        internal Component AddComponent(Type componentType, Action<Component> fill)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && GetComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            if (componentType == typeof(RectTransform) || componentType.IsSubclassOf(typeof(RectTransform)))
            {
                if (!(m_transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    m_transform.CopyTo(rt);
                    ReplaceTransform(rt);
                }
                return m_transform;
            }
            // DisallowMultipleComponent is not checked, so a second component of such a type is
            // added; Unity refuses it with an error and returns null.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            fill?.Invoke(c);
            Lifecycle.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return m_components.OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return m_components.Where(type.IsInstanceOfType).ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(m_components.OfType<T>());
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return ComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive))
                {
                    yield return c;
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            // Inactive parents are searched too here; Unity's GetComponentInParent skips
            // components on inactive GameObjects by default.
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            // includeInactive is ignored: inactive objects in the chain are always included, while
            // Unity leaves them out when it is false.
            List<T> found = new List<T>();
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                found.AddRange(t.gameObject.m_components.OfType<T>());
            }
            return found.ToArray();
        }

        #endregion

        #region messages

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Lifecycle.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        #endregion

        #region find

        /// <summary>Finds an active live object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in SceneRegistry.LiveObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        #endregion
    }
}
