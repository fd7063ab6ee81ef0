// Stand-in for UnityEngine.PlayerPrefs: kept in a JSON file ($UNITY_PLAYERPREFS, default unity-playerprefs.json in the temp folder), read on first use, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") is string p && p != "" ? p : Path.Combine(Path.GetTempPath(), "unity-playerprefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                        data[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                            : p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 ? p.Value.GetInt32() : (object)p.Value.GetSingle();
                return data;
            }
        }
        static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        /// <summary>
        /// Every change writes the whole file at once, whereas Unity keeps changes in memory until
        /// Save or a normal quit; DeleteKey below does the same.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save()
        {
            var items = Data.Select(kv => JsonSerializer.Serialize(kv.Key) + ": " + (kv.Value switch
            {
                string s => JsonSerializer.Serialize(s),
                float f => float.IsFinite(f) ? F(f) : "0.0",
                _ => Convert.ToString(kv.Value, CultureInfo.InvariantCulture),
            }));
            File.WriteAllText(FilePath, "{\n  " + string.Join(",\n  ", items) + "\n}\n");
        }
        static string F(float f) { var s = f.ToString("R", CultureInfo.InvariantCulture); return s.IndexOfAny(new[] { '.', 'E' }) < 0 ? s + ".0" : s; }

        internal static void Clear() { data = null; if (File.Exists(FilePath)) File.Delete(FilePath); }
    }
}
