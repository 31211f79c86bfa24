// Stand-in for Unity's script life cycle (the real engine cannot be had here): calls the messages by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Lifecycle
    {
        private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type type, string name)
        {
            if (!s_methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(Instance | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        .OrderBy(m => m.GetParameters().Length).LastOrDefault();
                }
                s_methods[(type, name)] = method;
            }
            return method;
        }

        /// <summary>Calls a message on a script; an IEnumerator result is started as a coroutine. Exceptions are logged, as Unity does.</summary>
        internal static object Invoke(Object target, string name, object arg, bool required)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method == null)
            {
                if (required)
                {
                    Debug.LogError("Method " + name + " not found on " + target.GetType().Name);
                }
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { arg };
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Script messages go to MonoBehaviours and ScriptableObjects only, as in Unity.</summary>
        internal static void Call(Object target, string name)
        {
            if (target is Component && !(target is MonoBehaviour))
            {
                return;
            }
            object result = Invoke(target, name, null, false);
            if (result is IEnumerator routine && target is MonoBehaviour mb)
            {
                Coroutines.Start(mb, routine, null);
            }
        }

        internal static bool SendMessageTo(Object target, string name, object arg)
        {
            if (Find(target.GetType(), name) == null)
            {
                return false;
            }
            // The result of the call is dropped, so a handler that returns IEnumerator, such as
            // OnTriggerEnter, never runs its body here; Unity starts such a handler as a
            // coroutine.
            Invoke(target, name, arg, false);
            return true;
        }

        /// <summary>Calls a message (such as OnTriggerEnter) on every script of an object; true if one received it.</summary>
        public static bool SendMessage(GameObject go, string methodName, object arg)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                received |= SendMessageTo(mb, methodName, arg);
            }
            return received;
        }

        internal static void CallStart(Behaviour b)
        {
            if (!b.m_started)
            {
                b.m_started = true;
                Call(b, "Start");
            }
        }

        #region activation

        private static void Awake(Behaviour b)
        {
            if (!b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake");
            }
        }

        private static void Enable(Behaviour b)
        {
            if (b.enabled && !b.m_onEnableCalled && !b.m_destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_onEnableCalled = true;
                b.EngineEnable();
                Call(b, "OnEnable");
            }
        }

        private static void Disable(Behaviour b)
        {
            if (b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                b.EngineDisable();
                Call(b, "OnDisable");
            }
        }

        /// <summary>Awake and OnEnable for the scripts of an object that has just become active (and its active children).</summary>
        private static void Activate(GameObject go)
        {
            foreach (Behaviour b in go.m_components.OfType<Behaviour>().ToArray())
            {
                if (go.activeInHierarchy && !b.m_destroyed)
                {
                    Awake(b);
                    Enable(b);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
            foreach (Behaviour b in go.m_components.OfType<Behaviour>().ToArray())
            {
                Disable(b);
                if (b is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.isLive || wasActive == go.activeInHierarchy)
            {
                return;
            }
            if (go.activeInHierarchy)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        /// <summary>An object that was an asset (a prefab copy, a scene being loaded) has entered a loaded scene.</summary>
        internal static void BecameLive(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Activate(go);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && c.gameObject.isLive && c.gameObject.activeInHierarchy)
            {
                Awake(b);
                Enable(b);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.isLive || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Awake(b);
                Enable(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static void AssetCreated(ScriptableObject so)
        {
            Call(so, "Awake");
            Call(so, "OnEnable");
        }

        #endregion

        #region destruction

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // with an error and leaves the object in place.
                case Transform t:
                    DestroyGameObject(t.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject.m_components.Remove(c);
                    break;
                case ScriptableObject so:
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    so.m_destroyed = true;
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
                if (b.m_awoken)
                {
                    Call(b, "OnDestroy");
                }
            }
            c.m_destroyed = true;
        }

        private static void DestroyGameObject(GameObject go)
        {
            Transform t = go.transform;
            if (t.m_parent != null)
            {
                t.m_parent.m_children.Remove(t);
            }
            else
            {
                go.m_scene?.roots.Remove(go);
            }
            DestroyTree(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.m_destroyed = true;
        }

        #endregion
    }
}
