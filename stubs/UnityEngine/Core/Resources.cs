// Stands in for UnityEngine.Resources, TextAsset and ScriptableObject: text assets are files in a "Resources" folder
// beside the running program; other assets are the objects the host registered (EngineDriver.RegisterResource).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public byte[] bytes { get { return m_Bytes; } }
        public string text { get { int bom = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(m_Bytes, bom, m_Bytes.Length - bom); } }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(so, 0);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o;
            if (s_Assets.TryGetValue(path, out o) && systemTypeInstance.IsInstanceOfType(o)) return o;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var ext in s_TextExtensions)
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (!File.Exists(file)) continue;
                var asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                s_Assets[path] = asset;
                return asset;
            }
            return null;
        }

        public static Object GetBuiltinResource(Type type, string path) { Object o; return s_Assets.TryGetValue(path, out o) && type.IsInstanceOfType(o) ? o : null; }
        /// <summary>
        /// Nothing is unloaded here and every loaded or registered asset stays cached in s_Assets,
        /// where Unity frees assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
