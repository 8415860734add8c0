// Stands in for Unity's coroutine scheduler: Coroutine, YieldInstruction, WaitForSeconds/EndOfFrame/FixedUpdate,
// CustomYieldInstruction, AsyncOperation; nested IEnumerator and Coroutine yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>
    /// Empty here, unlike Unity's, which has isDone and progress; a coroutine that yields one is
    /// resumed the next frame, where Unity waits for the operation to finish.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Other }
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Name;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        Wait m_Wait;
        float m_Until;
        int m_Stamp;
        Coroutine m_Other;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_Name = name };
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            owner.m_Coroutines++;
            co.Step();
            return co;
        }

        void Finish(bool ended = false)
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner.m_Coroutines--;
            s_Running.Remove(this);
            if (ended)
                foreach (var co in s_Running.ToArray())
                    if (co.m_Wait == Wait.Other && co.m_Other == this && !co.m_Done) co.Step();
        }

        /// <summary>Runs the routine until it waits for something or ends.</summary>
        void Step()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(true); return; }
                    continue;
                }
                object y = top.Current;
                m_Stamp = Time.frameCount;
                var nested = y as IEnumerator;
                if (nested != null) { m_Stack.Push(nested); continue; }
                var ws = y as WaitForSeconds;
                if (ws != null) { m_Wait = Wait.Seconds; m_Until = Time.time + ws.m_Seconds; return; }
                if (y is WaitForFixedUpdate) { m_Wait = Wait.Fixed; m_Stamp = Time.s_FixedSteps; return; }
                if (y is WaitForEndOfFrame) { m_Wait = Wait.EndOfFrame; return; }
                m_Other = y as Coroutine;
                if (m_Other != null && m_Other.m_Done) continue;
                m_Wait = m_Other != null ? Wait.Other : Wait.Frame;
                return;
            }
        }

        bool Due(Wait phase)
        {
            if (m_Owner.m_Destroyed) { Finish(); return false; }
            switch (m_Wait)
            {
                case Wait.Fixed: return phase == Wait.Fixed && m_Stamp < Time.s_FixedSteps;
                case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
                case Wait.Frame: return phase == Wait.Frame && m_Stamp < Time.frameCount;
                case Wait.Seconds: return phase == Wait.Frame && m_Stamp < Time.frameCount && Time.time >= m_Until;
                default: return phase == Wait.Frame && m_Other.m_Done;
            }
        }

        /// <summary>Resumes the coroutines whose wait ends at this point of the frame.</summary>
        internal static void Resume(Wait phase)
        {
            foreach (var co in s_Running.ToArray())
                if (!co.m_Done && co.Due(phase)) co.Step();
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            if (owner.m_Coroutines == 0) return;
            foreach (var co in s_Running.ToArray())
                if (co.m_Owner == (object)owner && which(co)) co.Finish();
        }

        internal static void Clear() { s_Running.Clear(); }
    }

    /// <summary>Pending Invoke calls.</summary>
    internal sealed class Invocation
    {
        static readonly List<Invocation> s_Pending = new List<Invocation>();
        MonoBehaviour m_Owner;
        string m_Method;
        float m_Time;

        internal static void Add(MonoBehaviour owner, string method, float time)
        {
            s_Pending.Add(new Invocation { m_Owner = owner, m_Method = method, m_Time = Time.time + time });
        }
        internal static void Cancel(MonoBehaviour owner, string method)
        {
            s_Pending.RemoveAll(i => i.m_Owner == (object)owner && (method == null || i.m_Method == method));
        }
        internal static void Run()
        {
            foreach (var i in s_Pending.ToArray())
            {
                if (!s_Pending.Contains(i) || i.m_Time > Time.time) continue;
                s_Pending.Remove(i);
                if (i.m_Owner.m_Destroyed) continue;
                if (Messages.Find(i.m_Owner.GetType(), i.m_Method, 0) == null)
                    Debug.LogError("Trying to Invoke method: " + i.m_Owner.GetType().Name + "." + i.m_Method + " couldn't be called.");
                else
                    Messages.Call(i.m_Owner, i.m_Method);
            }
        }
        internal static void Clear() { s_Pending.Clear(); }
    }
}
