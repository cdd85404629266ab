// Stand-in for Unity's PlayerPrefs: kept in <persistentDataPath>/PlayerPrefs.json, written through on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;
        static readonly object gate = new object();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                var path = FilePath;
                if (store == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    store = null;
                    try { if (File.Exists(path)) store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)); }
                    catch (JsonException e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                    store ??= new Store();
                }
                return store;
            }
        }

        /// <summary>
        /// Unlike Unity, which keeps changes in memory until Save or application quit, every Set
        /// rewrites the whole file here.
        /// </summary>
        static void Write() => File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));

        public static bool HasKey(string key)
        {
            lock (gate) { var d = Data; return d.Ints.ContainsKey(key) || d.Floats.ContainsKey(key) || d.Strings.ContainsKey(key); }
        }
        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return Data.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { lock (gate) return Data.Floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return Data.Strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) => Set(key, d => d.Ints[key] = value);
        public static void SetFloat(string key, float value) => Set(key, d => d.Floats[key] = value);
        public static void SetString(string key, string value) => Set(key, d => d.Strings[key] = value ?? "");

        static void Set(string key, System.Action<Store> change)
        {
            lock (gate)
            {
                var d = Data;
                d.Ints.Remove(key);
                d.Floats.Remove(key);
                d.Strings.Remove(key);
                change(d);
                Write();
            }
        }

        internal static void Reset() { lock (gate) store = null; }
    }
}
