// Stands in for Unity's serializer as Instantiate uses it: deep-clones a GameObject hierarchy, copies the fields Unity
// serializes, remaps references into the clone; and fills null serialized fields as a loaded scene has them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly object Skip = new object();
        /// <summary>
        /// Nesting limit for copied serializable objects; Unity's serialization depth limit is 10
        /// levels.
        /// </summary>
        const int MaxDepth = 7;
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.m_GO;
            if (srcRoot == null)
            {
                var copy = original.ShallowCopy();
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            PlayerLoop.s_Suspend++;
            GameObject root;
            try
            {
                root = CloneTree(srcRoot, null, map, pairs);
                root.m_Name = srcRoot.m_Name + "(Clone)";
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
                if (parent != null) root.m_Transform.SetParent(parent, worldStays);
                if (pos.HasValue) { root.m_Transform.position = pos.Value; root.m_Transform.rotation = rot.Value; }
            }
            finally { PlayerLoop.s_Suspend--; }
            PlayerLoop.SyncTree(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.m_Name, src.m_Transform.GetType(), true)
            {
                m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag, isStatic = src.isStatic
            };
            map[src] = go;
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var nc = c is Transform ? go.m_Transform : go.AddComponentRaw(c.GetType());
                var b = c as Behaviour;
                if (b != null) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            var st = src.m_Transform;
            go.m_Transform.m_LocalPosition = st.m_LocalPosition;
            go.m_Transform.m_LocalRotation = st.m_LocalRotation;
            go.m_Transform.m_LocalScale = st.m_LocalScale;
            if (parent != null) { go.m_Transform.m_Parent = parent; parent.m_Children.Add(go.m_Transform); }
            foreach (var ch in st.m_Children) CloneTree(ch.m_GO, go.m_Transform, map, pairs);
            return go;
        }

        /// <summary>Engine types: every field (but [NonSerialized]); scripts: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        static bool Serialized(FieldInfo f)
        {
            if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == s_Engine) return true;
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                 && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (Serialized(f)) yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in FieldsOf(src.GetType()))
            {
                var v = Copy(f.GetValue(src), f.FieldType, map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
            InitSerialized(dst, depth);
        }

        /// <summary>The copy Unity's serialization round trip makes of a value of the declared type, or Skip.</summary>
        static object Copy(object v, Type type, Dictionary<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                object c;
                return v != null && map.TryGetValue(v, out c) ? c : v;
            }
            if (v == null || v is Object) return Skip;
            // A struct of primitives and enums is copied whole, private fields included, where
            // Unity copies only its serialized fields.
            if (type == typeof(string) || Plain(type)) return v;
            var elem = ElementType(type);
            if (elem != null)
            {
                var list = (IList)v;
                if (Plain(elem) || elem == typeof(string)) return type.IsArray ? ((Array)v).Clone() : Activator.CreateInstance(type, v);
                // Elements that are themselves lists or arrays are copied one by one here; Unity
                // does not serialize nested collections, so its clone keeps such a field as
                // constructed.
                IList n = type.IsArray ? Array.CreateInstance(elem, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    var e = Copy(list[i], elem, map, depth + 1);
                    // A null element skips the whole list, so the clone keeps its own constructed
                    // value; Unity keeps the list and gives a null entry of a serializable class a
                    // new default object.
                    if (e == Skip) return Skip;
                    if (type.IsArray) n[i] = e; else n.Add(e);
                }
                return n;
            }
            if (!SerializableType(type) || depth >= MaxDepth) return Skip;
            var copy = New(type);
            if (copy == null) return Skip;
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();
        /// <summary>Primitives, enums and structs made of them only: copied as they are.</summary>
        static bool Plain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            bool plain;
            if (s_Plain.TryGetValue(t, out plain)) return plain;
            s_Plain[t] = false;
            plain = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!Plain(f.FieldType)) { plain = false; break; }
            return s_Plain[t] = plain;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        /// <summary>[Serializable] classes and structs outside System, and the engine's own plain types.</summary>
        static bool SerializableType(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer) return false;
            if (t.Assembly == s_Engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : null;
        }

        /// <summary>A script's null serialized fields get what a loaded scene has: "", empty arrays and lists, new [Serializable] objects.</summary>
        internal static void InitSerialized(object obj, int depth)
        {
            if (obj.GetType().Assembly == s_Engine || depth >= MaxDepth) return;
            foreach (var f in FieldsOf(obj.GetType()))
            {
                var t = f.FieldType;
                if (t.IsValueType)
                {
                    if (Plain(t) || t.Assembly == s_Engine || !SerializableType(t)) continue;
                    var boxed = f.GetValue(obj);
                    InitSerialized(boxed, depth + 1);
                    f.SetValue(obj, boxed);
                    continue;
                }
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(t)) continue;
                var elem = ElementType(t);
                object v = null;
                if (t == typeof(string)) v = "";
                else if (elem != null) { if (elem == typeof(string) || elem.IsPrimitive || elem.IsEnum || typeof(Object).IsAssignableFrom(elem) || SerializableType(elem)) v = t.IsArray ? Array.CreateInstance(elem, 0) : Activator.CreateInstance(t); }
                else if (SerializableType(t) && (v = New(t)) != null) InitSerialized(v, depth + 1);
                if (v != null) f.SetValue(obj, v);
            }
        }
    }
}
