// Stand-in for Unity's UnityEngine.Events (the real engine cannot be had here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// A listener set in the asset: a method called on an object of the same prefab, with an optional argument.
    /// JSON: { "target": "#Panel/Button", "method": "SetActive", "arg": false }. When the target is a game object,
    /// the method is looked up on its components, then on the object itself.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object arg;

        internal void Invoke()
        {
            if (!target)
            {
                return;
            }
            IEnumerable<Object> candidates = target is GameObject go ? go.m_components.Cast<Object>().Append(go) : new[] { target };
            foreach (Object candidate in candidates)
            {
                MethodInfo m = candidate.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m != null)
                {
                    object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) };
                    m.Invoke(candidate, args);
                    return;
                }
            }
            Debug.LogError("UnityEvent: no method " + method + " on " + target.name);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                call.Invoke();
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized]
        private List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction listener in m_listeners.ToArray())
            {
                listener();
            }
        }
    }
}
