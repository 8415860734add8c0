// Stands in for UnityEngine.Object: identity (a destroyed object == null), name, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        internal string m_Name = "";
        internal bool m_Destroyed, m_PendingDestroy;

        public string name
        {
            get { var c = this as Component; return c != null && c.m_GO != null ? c.m_GO.m_Name : m_Name; }
            set { var c = this as Component; if (c != null && c.m_GO != null) c.m_GO.m_Name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_Id; }
        public override int GetHashCode() { return m_Id; }
        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return Compare(this, o);
        }
        public override string ToString() { return Alive(this) ? name + " (" + GetType().FullName + ")" : "null"; }

        internal static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }
        static bool Compare(Object a, Object b)
        {
            if ((object)a == null && (object)b == null) return true;
            if ((object)b == null) return !Alive(a);
            if ((object)a == null) return !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object a, Object b) { return Compare(a, b); }
        public static bool operator !=(Object a, Object b) { return !Compare(a, b); }
        public static implicit operator bool(Object exists) { return Alive(exists); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, false, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, false, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.m_Id = ++s_NextId; return o; }

        /// <summary>Destroyed at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!Alive(obj) || obj.m_PendingDestroy) return;
            obj.m_PendingDestroy = true;
            PlayerLoop.s_DestroyQueue.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { PlayerLoop.DestroyNow(obj); }
        /// <summary>
        /// For an object that has a parent, this marks its root to survive scene loads; Unity
        /// instead warns that DontDestroyOnLoad only works for root GameObjects and leaves the
        /// object as it is.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GO;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static Object FindObjectOfType(Type type) { var all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
        /// <summary>Active GameObjects, or components on active GameObjects, of the type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in PlayerLoop.s_Objects)
            {
                if (!Alive(go) || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components) if (type.IsInstanceOfType(c) && Alive(c)) found.Add(c);
            }
            return found.ToArray();
        }
    }
}
