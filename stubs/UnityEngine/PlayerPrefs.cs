// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept as JSON in <persistentDataPath>/PlayerPrefs.json.
// Loaded lazily, written on every change, so values last from one start to the next.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each key maps to a kind tag and its text in a dictionary. The dictionary is read on first
    /// use and read again whenever persistentDataPath changes. Every Set, DeleteKey and DeleteAll
    /// rewrites the whole file under one lock. A value stored under a different kind reads back as
    /// the default.
    /// </summary>
    public static class PlayerPrefs
    {
        // key -> [kind ("i", "f", "s"), value text]
        static Dictionary<string, string[]> values;
        static string loadedFrom;
        static readonly object gate = new object();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string[]> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                loadedFrom = path;
                values = new Dictionary<string, string[]>();
                try
                {
                    if (File.Exists(path))
                        values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) ?? values;
                }
                catch (System.Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return values;
            }
        }

        static void Set(string key, string kind, string value)
        {
            lock (gate) { Values[key] = new[] { kind, value }; Save(); }
        }
        static string Get(string key, string kind)
        {
            lock (gate) return Values.TryGetValue(key, out string[] v) && v.Length == 2 && v[0] == kind ? v[1] : null;
        }

        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, "i") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, "f") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "s") ?? defaultValue;
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Save(); } }
        public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

        public static void Save()
        {
            lock (gate)
            {
                string path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(Values));
            }
        }

        // Forget the cache (the file is read again on next use).
        internal static void Unload() { lock (gate) { values = null; loadedFrom = null; } }
    }
}
