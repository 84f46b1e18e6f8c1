// Stand-in for Unity's coroutine machinery: Coroutine and the yield instructions it understands.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        object m_Waiting;
        float m_ResumeAt;
        int m_ResumeFrame;

        /// <summary>Advances the coroutine as far as it can go this frame; true when it has ended.</summary>
        internal bool Step()
        {
            while (!m_Done)
            {
                if (!Ready()) return false;
                var top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_Done = true; break; }
                if (m_Done) break;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) m_Done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                if (y is Coroutine c && c.m_Done) continue;
                m_Waiting = y;
                if (y is WaitForSeconds w) m_ResumeAt = Time.time + w.m_Seconds;
                m_ResumeFrame = Time.frameCount + 1;
                return false;
            }
            return true;
        }

        bool Ready()
        {
            object w = m_Waiting;
            if (w == null && m_ResumeFrame == 0) return true;
            bool ready;
            if (w is WaitForSeconds) ready = Time.time >= m_ResumeAt;
            else if (w is Coroutine c) ready = c.m_Done;
            else if (w is WWW www) ready = www.isDone;
            else if (w is AsyncOperation op) ready = op.isDone;
            else ready = Time.frameCount >= m_ResumeFrame;
            if (ready) { m_Waiting = null; m_ResumeFrame = 0; }
            return ready;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only isDone is offered; Unity's AsyncOperation also has progress, priority and
        /// allowSceneActivation.
        /// </summary>
        public bool isDone { get; internal set; }
    }
}
