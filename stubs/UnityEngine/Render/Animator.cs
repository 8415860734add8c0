// Stand-in for UnityEngine.Animator, AnimatorStateInfo and RuntimeAnimatorController: no clips play; parameters round-trip
// and a trigger moves the layer at once to the state it names ("Open" -> "Open", "Close" -> "Closed", "Hide" -> "Hidden",
// "Unhide" -> "Open"), with no transition time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal int m_Hash, m_FullHash;
        internal float m_Length;
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_Hash || h == m_FullHash; }
        public float length { get { return m_Length; } }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static readonly Dictionary<string, string> s_TriggerState = new Dictionary<string, string>
        {
            { "Open", "Open" }, { "Close", "Closed" }, { "Hide", "Hidden" }, { "Unhide", "Open" }
        };
        [NonSerialized] Dictionary<int, object> m_Params = new Dictionary<int, object>();
        [NonSerialized] string m_State = "";

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool logWarnings { get; set; } = true;

        /// CRC-32 of the name, as Unity hashes state and parameter names.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            int h = (int)~crc;
            lock (s_Names) s_Names[h] = name;
            return h;
        }
        static string NameOf(int id) { string n; lock (s_Names) return s_Names.TryGetValue(id, out n) ? n : null; }
        Dictionary<int, object> Params { get { return m_Params ?? (m_Params = new Dictionary<int, object>()); } }
        T Get<T>(int id) { object v; return Params.TryGetValue(id, out v) && v is T ? (T)v : default(T); }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id)
        {
            string n = NameOf(id);
            if (n == null) return;
            string state;
            m_State = s_TriggerState.TryGetValue(n, out state) ? state : n;
        }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Params[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Params[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Params[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }

        /// <summary>
        /// Always false, because states change instantly here; Unity's Animator reports true while
        /// a layer is blending between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s = m_State ?? "";
            // length is fixed at 0 and layerIndex is ignored, whereas Unity gives the length in
            // seconds of the state playing on the layer asked for.
            return new AnimatorStateInfo { m_Hash = StringToHash(s), m_FullHash = StringToHash("Base Layer." + s), m_Length = 0f };
        }
        /// <summary>
        /// Empty, so states change only in SetTrigger; Unity's Update(deltaTime) steps the animator
        /// forward by that much time.
        /// </summary>
        public void Update(float deltaTime) { }
    }
}
