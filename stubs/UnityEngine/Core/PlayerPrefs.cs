// Stands in for UnityEngine.PlayerPrefs: typed values kept in a file in the data folder (written on Save, pause and quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var key = Uri.UnescapeDataString(p[1]);
                        var val = Uri.UnescapeDataString(p[2]);
                        if (p[0] == "i") s_Values[key] = int.Parse(val, CultureInfo.InvariantCulture);
                        else if (p[0] == "f") s_Values[key] = float.Parse(val, CultureInfo.InvariantCulture);
                        else s_Values[key] = val;
                    }
                return s_Values;
            }
        }

        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static string GetString(string key, string defaultValue = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

        public static void Save()
        {
            if (s_Values == null) return;
            var sb = new StringBuilder();
            foreach (var kv in s_Values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string val = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(val)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        /// <summary>Forgets the values held in memory (the file stays), so the next read loads the current data folder's file.</summary>
        internal static void Unload() { s_Values = null; }
    }
}
