// Stand-in for UnityEngine.Material and Shader: a material keeps its shader and the property values set on it; HasProperty
// answers for properties set on the material (or its source) as a shader would declare them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();
        public Shader() { }
        Shader(string name) { this.name = name; }
        /// <summary>
        /// Any name gives a shader, made on the first request and reused after that; Unity's
        /// Shader.Find returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Found.TryGetValue(name, out s) || !s) s_Found[name] = s = new Shader(name);
            return s;
        }
        /// <summary>
        /// An id reaches the key "#" followed by its number, which is a separate entry from one set
        /// by name, whereas in Unity a Shader.PropertyToID id and its name address the same
        /// property.
        /// </summary>
        internal static string IdToName(int id) { return "#" + id; }
    }

    public class Material : Object
    {
        // Property values by name; a shallow Instantiate copy shares the table until its first write.
        Dictionary<string, object> m_Props = new Dictionary<string, object>();
        object m_PropsOwner;

        public Material(Shader shader) { this.shader = shader; m_PropsOwner = this; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            m_Props = new Dictionary<string, object>(source.m_Props); m_PropsOwner = this;
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        void Set(string name, object value)
        {
            if (!ReferenceEquals(m_PropsOwner, this)) { m_Props = new Dictionary<string, object>(m_Props); m_PropsOwner = this; }
            m_Props[name] = value;
        }
        T Get<T>(string name, T fallback) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : fallback; }

        public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
        public bool HasProperty(int nameID) { return HasProperty(Shader.IdToName(nameID)); }
        public void SetColor(string name, Color value) { Set(name, value); }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IdToName(nameID), value); }
        public Color GetColor(string name) { return Get(name, new Color(0, 0, 0, 0)); }
        public Color GetColor(int nameID) { return GetColor(Shader.IdToName(nameID)); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.IdToName(nameID)); }
        public void SetTexture(string name, Texture value) { Set(name, new TexSlot(value, GetTextureOffset(name), GetTextureScale(name))); }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IdToName(nameID), value); }
        public Texture GetTexture(string name) { var s = Get<TexSlot>(name, null); return s != null ? s.texture : null; }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.IdToName(nameID)); }
        public void SetTextureOffset(string name, Vector2 value) { Set(name, new TexSlot(GetTexture(name), value, GetTextureScale(name))); }
        public Vector2 GetTextureOffset(string name) { var s = Get<TexSlot>(name, null); return s != null ? s.offset : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { Set(name, new TexSlot(GetTexture(name), GetTextureOffset(name), value)); }
        public Vector2 GetTextureScale(string name) { var s = Get<TexSlot>(name, null); return s != null ? s.scale : Vector2.one; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        sealed class TexSlot
        {
            public readonly Texture texture; public readonly Vector2 offset, scale;
            public TexSlot(Texture t, Vector2 o, Vector2 s) { texture = t; offset = o; scale = s; }
        }
    }
}
