// Stands in for UnityEngine.MonoBehaviour: the script base class, with coroutines and Invoke by method name.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_EnableCalled;
        internal int m_Coroutines;


        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
            var r = m == null ? null : m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            if (r == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, r, methodName);
        }
        public void StopAllCoroutines() { Coroutine.Stop(this, c => true); }

        public void Invoke(string methodName, float time) { Invocation.Add(this, methodName, time); }
        public void CancelInvoke() { Invocation.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invocation.Cancel(this, methodName); }

    }
}
