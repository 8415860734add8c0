// Stands in for Unity's script messages: Awake, Update, OnEnable ... found by reflection on the most derived declaration.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The most derived instance method of that name taking argCount parameters, or none (0 also fits 1).</summary>
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            MethodInfo found;
            lock (s_Cache)
                if (s_Cache.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null;
                foreach (var m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { found = m; break; }
                    if (n == 0) none = m;
                }
                found = found ?? none;
            }
            lock (s_Cache) s_Cache[key] = found;
            return found;
        }

        /// <summary>Calls the message if the script has it; an exception is logged, as Unity does, and the caller goes on.</summary>
        internal static object Call(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
        {
            var m = Find(target.GetType(), name, hasArg ? 1 : 0);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>Sends a message to every script on an active GameObject (OnApplicationPause, OnApplicationQuit).</summary>
        internal static void Broadcast(string name, object arg, bool hasArg)
        {
            foreach (var mb in PlayerLoop.s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GO.activeInHierarchy) Call(mb, name, arg, hasArg);
        }
    }
}
