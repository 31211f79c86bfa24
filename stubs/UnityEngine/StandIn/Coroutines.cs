// Stand-in for Unity's coroutine scheduler (the real engine cannot be had here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
    internal static class Coroutines
    {
        internal enum Phase
        {
            Update,
            FixedUpdate,
            EndOfFrame
        }

        private static readonly List<Coroutine> s_running = new List<Coroutine>();

        /// <summary>Starts a coroutine: it runs at once up to its first yield, as in Unity.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, methodName);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return c;
            }
            owner.m_coroutines.Add(c);
            s_running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in owner.m_coroutines.Where(match).ToList())
            {
                Finish(c);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.m_done = true;
            c.m_owner.m_coroutines.Remove(c);
            s_running.Remove(c);
        }

        private static void Step(Coroutine c)
        {
            while (!c.m_done)
            {
                IEnumerator top = c.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_done)
                {
                    return;
                }
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0)
                    {
                        Finish(c);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.m_stack.Push(nested);
                    continue;
                }
                Wait(c, current);
                return;
            }
        }

        private static void Wait(Coroutine c, object instruction)
        {
            c.m_waitFrame = Time.frameCount;
            c.m_waitFor = instruction;
            c.m_phase = instruction is WaitForEndOfFrame ? Phase.EndOfFrame : instruction is WaitForFixedUpdate ? Phase.FixedUpdate : Phase.Update;
            c.m_resumeTime = instruction is WaitForSeconds w ? Time.time + w.m_seconds : 0f;
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            if (c.m_phase != phase)
            {
                return false;
            }
            switch (c.m_waitFor)
            {
                case Coroutine other:
                    return other.m_done;
                case AsyncOperation op:
                    return op.isDone;
                case WaitForSeconds _:
                    return Time.time >= c.m_resumeTime - 1e-5f;
                case WaitForEndOfFrame _:
                case WaitForFixedUpdate _:
                    return true;
                default:
                    return Time.frameCount > c.m_waitFrame;
            }
        }

        /// <summary>Resumes the coroutines that wait for this point of the frame.</summary>
        internal static void Resume(Phase phase)
        {
            foreach (Coroutine c in s_running.ToList())
            {
                if (c.m_done)
                {
                    continue;
                }
                if (!c.m_owner || !c.m_owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, phase))
                {
                    Step(c);
                }
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }
    }
}
