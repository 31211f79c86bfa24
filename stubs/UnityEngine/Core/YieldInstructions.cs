// Stand-in for Unity's UnityEngine coroutine yield instructions (the real engine cannot be had here).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Coroutines.Phase m_phase;
        internal int m_waitFrame;
        internal float m_resumeTime;
        internal object m_waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_methodName = methodName;
            m_stack.Push(routine);
        }
    }

    /// <summary>A scene load or unload; done at the frame after it was asked for.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;

        public bool isDone
        {
            get { return m_done; }
        }

        /// <summary>
        /// Only 0 or 1 in this stub, unlike Unity, which reports values in between while a load
        /// runs.
        /// </summary>
        public float progress
        {
            get { return m_done ? 1f : 0f; }
        }

    }
}
