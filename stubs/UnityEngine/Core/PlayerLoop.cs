// Stands in for Unity's player loop: lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy), the frame's phases, destruction.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static int s_Suspend;
        internal static string s_SceneToLoad;

        /// <summary>Brings every script below go in line with its activation: Awake, OnEnable or OnDisable as due.</summary>
        internal static void SyncTree(GameObject go)
        {
            if (s_Suspend > 0 || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed) SyncBehaviour(mb);
            }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) SyncTree(ch.m_GO);
        }

        internal static void SyncBehaviour(MonoBehaviour mb)
        {
            if (s_Suspend > 0) return;
            bool active = mb.m_GO.activeInHierarchy;
            if (active && !mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.m_Destroyed) return;
                active = mb.m_GO.activeInHierarchy;
            }
            bool want = active && mb.m_Enabled;
            if (want && !mb.m_EnableCalled) { mb.m_EnableCalled = true; Messages.Call(mb, "OnEnable"); }
            else if (!want && mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Call(mb, "OnDisable"); }
            if (!active && !mb.m_Destroyed) mb.StopAllCoroutines();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            var go = obj as GameObject;
            if (go != null) { DestroyTree(go); return; }
            var mb = obj as MonoBehaviour;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (mb != null) Finish(mb);
            var c = obj as Component;
            if (c != null) c.m_GO.m_Components.Remove(c);
            obj.m_Destroyed = true;
        }

        static void Finish(MonoBehaviour mb)
        {
            if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Call(mb, "OnDisable"); }
            if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
            mb.StopAllCoroutines();
            mb.CancelInvoke();
        }

        static void DestroyTree(GameObject root)
        {
            var all = new List<GameObject>();
            Gather(root, all);
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.m_EnableCalled) { mb.m_EnableCalled = false; Messages.Call(mb, "OnDisable"); }
                }
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed) Finish(mb);
                }
            var parent = root.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(root.m_Transform);
            root.m_Transform.m_Parent = null;
            foreach (var go in all)
            {
                foreach (var c in go.m_Components) c.m_Destroyed = true;
                go.m_Destroyed = true;
            }
        }

        static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var ch in go.m_Transform.m_Children) Gather(ch.m_GO, into);
        }

        static void Send(string message)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                // Start runs for a script just before its first message in whichever phase reaches
                // it first. In the same frame, a script that starts late can therefore get its
                // Start after other scripts' FixedUpdate or Update. Unity runs every pending Start
                // before that frame's FixedUpdate and Update.
                if (!mb.m_Started)
                {
                    mb.m_Started = true;
                    var r = Messages.Call(mb, "Start") as IEnumerator;
                    if (r != null && !mb.m_Destroyed) mb.StartCoroutine(r);
                    if (mb.m_Destroyed || !mb.isActiveAndEnabled) continue;
                }
                Messages.Call(mb, message);
            }
        }

        internal static void Frame(float dt)
        {
            if (s_SceneToLoad != null) LoadScene();
            Input.BeginFrame();
            Time.BeginFrame(dt);
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-5f)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_FixedSteps++;
                Time.s_InFixed = true;
                Send("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Coroutine.Resume(Coroutine.Wait.Fixed);
                Time.s_InFixed = false;
            }
            Send("Update");
            Invocation.Run();
            Coroutine.Resume(Coroutine.Wait.Frame);
            Send("LateUpdate");
            Canvas.ForceUpdateCanvases();
            Coroutine.Resume(Coroutine.Wait.EndOfFrame);
            while (s_DestroyQueue.Count > 0)
            {
                var queue = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var o in queue) DestroyNow(o);
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(g => g.m_Destroyed);
        }

        /// <summary>SceneManager.LoadScene: the old scene goes (but for DontDestroyOnLoad objects), the host builds the new one.</summary>
        static void LoadScene()
        {
            var name = s_SceneToLoad;
            s_SceneToLoad = null;
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_DontDestroy) DestroyNow(go);
            if (EngineDriver.SceneLoader != null) EngineDriver.SceneLoader(name);
        }

        internal static void Clear()
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_DestroyQueue.Clear();
            s_SceneToLoad = null;
            Coroutine.Clear();
            Invocation.Clear();
        }
    }
}
