using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelnevia.Framework.UI
{
    /// <summary>
    /// An on-screen button that reports single pushes: each registered receiver is called when a pointer
    /// presses the button, when it releases it, or both, as it was registered.
    /// </summary>
    public class InputUIPushButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private readonly List<Action> m_pushReceivers = new List<Action>();
        private readonly List<Action> m_releaseReceivers = new List<Action>();

        /// <summary>
        /// Registers a receiver that is called when the button is pushed (<paramref name="onPush"/>)
        /// and/or when it is released (<paramref name="onRelease"/>).
        /// </summary>
        public void RegisterEventReceiver(Action receiver, bool onPush, bool onRelease)
        {
            if (onPush)
            {
                m_pushReceivers.Add(receiver);
            }
            if (onRelease)
            {
                m_releaseReceivers.Add(receiver);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Notify(m_pushReceivers);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Notify(m_releaseReceivers);
        }

        private static void Notify(List<Action> receivers)
        {
            Action[] current = receivers.ToArray();
            for (int i = 0; i < current.Length; i++)
            {
                current[i]();
            }
        }
    }
}
