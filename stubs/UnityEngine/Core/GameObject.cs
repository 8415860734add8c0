// Stands in for UnityEngine.GameObject: components, activation (OnEnable/OnDisable cascade), lookups, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true, m_DontDestroy;
        int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform), true) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool register)
        {
            m_Name = name;
            m_Transform = (Transform)AddComponentRaw(transformType);
            PlayerLoop.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is stored as the layer here, whereas Unity rejects a layer outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag is a plain string comparison; Unity
        /// throws when a tag that is not defined in the Tag Manager is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GO.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            PlayerLoop.SyncTree(this);
        }

        // ---- components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && !t.IsAbstract && !t.IsInterface && GetComponent(t) == null) AddComponent(t);
            var c = AddComponentRaw(componentType);
            Cloner.InitSerialized(c, 0);
            var mb = c as MonoBehaviour;
            if (mb != null) PlayerLoop.SyncBehaviour(mb);
            return c;
        }
        /// <summary>Creates and attaches the component; no message is sent.</summary>
        internal Component AddComponentRaw(Type type)
        {
            if (m_Transform != null && m_Transform.GetType() == type) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GO = this;
            var nt = c as Transform;
            if (nt != null && m_Transform != null)
            {
                // A RectTransform replaces the Transform, taking over its place in the hierarchy.
                var old = m_Transform;
                nt.m_LocalPosition = old.m_LocalPosition; nt.m_LocalRotation = old.m_LocalRotation; nt.m_LocalScale = old.m_LocalScale;
                nt.m_Parent = old.m_Parent;
                if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
                foreach (var ch in old.m_Children) { ch.m_Parent = nt; nt.m_Children.Add(ch); }
                old.m_Children.Clear();
                old.m_Destroyed = true;
                m_Components[0] = nt;
                m_Transform = nt;
                return nt;
            }
            m_Components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null) PlayerLoop.s_Behaviours.Add(mb);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }
        public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true, false); return l.ToArray(); }
        public Component[] GetComponents(Type type) { return Array.ConvertAll(Find(type, false, true, false, false), o => (Component)o); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>(); Collect(l, true, includeInactive, true); return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, true, includeInactive, false); return l.ToArray(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var a = Find(type, true, includeInactive, true, false); return a.Length > 0 ? (Component)a[0] : null;
        }
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>(); CollectUp(l, includeInactive, true); return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { var l = new List<T>(); CollectUp(l, includeInactive, false); return l.ToArray(); }
        public Component GetComponentInParent(Type type)
        {
            var a = Find(type, false, false, true, true); return a.Length > 0 ? (Component)a[0] : null;
        }

        object[] Find(Type type, bool children, bool includeInactive, bool first, bool up)
        {
            var l = new List<object>();
            if (up) CollectUp(l, includeInactive, first, type); else Collect(l, children, includeInactive, first, type);
            return l.ToArray();
        }
        /// <summary>This object's components, then (depth first) its children's; inactive objects only when asked.</summary>
        internal bool Collect<T>(List<T> into, bool children, bool includeInactive, bool first, Type type = null)
        {
            if (includeInactive || activeInHierarchy || !children)
                foreach (var c in m_Components)
                    if (!c.m_Destroyed && (type != null ? type.IsInstanceOfType(c) : c is T))
                    {
                        into.Add((T)(object)c);
                        if (first) return true;
                    }
            if (children)
                foreach (var ch in m_Transform.m_Children.ToArray())
                    if (ch.m_GO.Collect(into, true, includeInactive, first, type) && first) return true;
            return false;
        }
        void CollectUp<T>(List<T> into, bool includeInactive, bool first, Type type = null)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if ((includeInactive || t.m_GO.activeInHierarchy) && t.m_GO.Collect(into, false, true, first, type) && first) return;
        }

        // ---- messages and lookups
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        /// <summary>
        /// Scripts receive the message even while this GameObject is inactive, unlike Unity, which
        /// sends no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in m_Components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed || Messages.Find(mb.GetType(), methodName, 1) == null) continue;
                received = true;
                Messages.Call(mb, methodName, value, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in PlayerLoop.s_Objects)
            {
                if (!Alive(go) || !go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    var n = name.TrimStart('/');
                    int i = n.IndexOf('/');
                    if (go.m_Transform.m_Parent != null || go.m_Name != n.Substring(0, i)) continue;
                    var t = go.m_Transform.Find(n.Substring(i + 1));
                    if (t != null && t.m_GO.activeInHierarchy) return t.m_GO;
                }
                else if (go.m_Name == name) return go;
            }
            return null;
        }
    }
}
