// Stand-in for Unity's PlayerPrefs: kept in memory and in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var v = p.Value.GetProperty("v");
                    switch (p.Value.GetProperty("t").GetString())
                    {
                        case "i": s_Values[p.Name] = v.GetInt32(); break;
                        case "f": s_Values[p.Name] = v.GetSingle(); break;
                        default: s_Values[p.Name] = v.GetString(); break;
                    }
                }
        }

        /// <summary>
        /// Reload has no Unity counterpart: it drops the in-memory values, so the next access reads
        /// the file again and any unsaved changes are lost.
        /// </summary>
        internal static void Reload() { s_Values = null; }

        public static void Save()
        {
            var doc = new Dictionary<string, object>();
            foreach (var p in Values)
                doc[p.Key] = new Dictionary<string, object> { { "t", p.Value is int ? "i" : p.Value is float ? "f" : "s" }, { "v", p.Value } };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(doc));
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
    }
}
