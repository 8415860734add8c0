// Stands in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and scene-wired (persistent) calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A call wired in the scene: target and method name (and an optional fixed argument), so Instantiate copies it
    /// and remaps the target into the clone, as Unity does with persistent calls.</summary>
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal Object m_ObjectArgument;
        [SerializeField] internal string m_StringArgument;
        [SerializeField] internal bool m_HasArgument;

        internal void Invoke(object[] eventArgs)
        {
            if (m_Target == null) return;
            MethodInfo method = null;
            foreach (var m in m_Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.Name == m_MethodName && m.GetParameters().Length == (m_HasArgument ? 1 : eventArgs.Length)) { method = m; break; }
            if (method == null) throw new MissingMethodException(m_Target.GetType().Name, m_MethodName);
            object[] args = eventArgs;
            if (m_HasArgument) args = new object[] { m_StringArgument != null ? (object)m_StringArgument : m_ObjectArgument };
            try { method.Invoke(m_Target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls;
        // Runtime listeners are not serialized: a clone starts without them, as in Unity.
        [NonSerialized] List<Delegate> m_Calls;

        internal void AddCall(Delegate call) { if (call != null) (m_Calls = m_Calls ?? new List<Delegate>()).Add(call); }
        internal void RemoveCall(Delegate call) { if (m_Calls != null) m_Calls.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { if (m_Calls != null) m_Calls.Clear(); }

        /// <summary>Scene wiring (the editor's UnityEventTools.AddPersistentListener): the delegate's target must be a
        /// UnityEngine.Object; argument, if given, is passed instead of the event's own arguments.</summary>
        internal void AddPersistentListener(Delegate call, bool hasArgument = false, object argument = null)
        {
            var target = call.Target as Object;
            if (target == null) throw new ArgumentException("A persistent listener needs a UnityEngine.Object target.");
            (m_PersistentCalls = m_PersistentCalls ?? new List<PersistentCall>()).Add(new PersistentCall
            {
                m_Target = target, m_MethodName = call.Method.Name, m_HasArgument = hasArgument,
                m_ObjectArgument = argument as Object, m_StringArgument = argument as string
            });
        }

        /// <summary>Persistent calls first, then runtime listeners; a listener added or removed during the call takes effect next time.</summary>
        protected void InvokeCalls(object[] args, Action<Delegate> call)
        {
            if (m_PersistentCalls != null) foreach (var p in m_PersistentCalls.ToArray()) p.Invoke(args);
            if (m_Calls != null) foreach (var c in m_Calls.ToArray()) call(c);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokeCalls(new object[0], c => ((UnityAction)c)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokeCalls(new object[] { arg0 }, c => ((UnityAction<T0>)c)(arg0)); }
    }
}
