using System.Collections.Generic;
using UnityEngine.Events;

namespace Pelnevia.Framework.EventSystem
{
    /// <summary>
    /// The game's event hub: listeners register for an event by its key (a string, from <c>EventCollection</c>, <c>Events</c>
    /// or <see cref="RuntimeEvent"/>), and <see cref="TriggerEvent"/> calls every listener of that key in the order they were added.
    /// </summary>
    /// <remarks>
    /// A listener may add or remove listeners while an event is dispatched: the dispatch runs over the listeners as they were
    /// when it started, so a listener added meanwhile is first called by the next trigger, and one removed meanwhile is still
    /// called this time. As with a UnityEvent, a listener added twice is called twice, removing it removes every copy, and a
    /// listener whose object was destroyed (with its scene, say) is not called.
    /// </remarks>
    public static class EventManager
    {
        private static readonly Dictionary<string, List<UnityAction>> s_listeners = new Dictionary<string, List<UnityAction>>();

        public static void AddListener(string eventKey, UnityAction listener)
        {
            List<UnityAction> listeners;
            if (!s_listeners.TryGetValue(eventKey, out listeners))
            {
                listeners = new List<UnityAction>();
                s_listeners.Add(eventKey, listeners);
            }
            listeners.Add(listener);
        }

        public static void RemoveListener(string eventKey, UnityAction listener)
        {
            List<UnityAction> listeners;
            if (s_listeners.TryGetValue(eventKey, out listeners))
            {
                listeners.RemoveAll(l => l == listener);
            }
        }

        public static void TriggerEvent(string eventKey)
        {
            List<UnityAction> listeners;
            if (!s_listeners.TryGetValue(eventKey, out listeners) || listeners.Count == 0)
            {
                return;
            }

            UnityAction[] snapshot = listeners.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                UnityEngine.Object target = snapshot[i].Target as UnityEngine.Object;
                if (ReferenceEquals(target, null) || target != null)
                {
                    snapshot[i]();
                }
            }
        }
    }
}
