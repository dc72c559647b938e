// Stand-in for UnityEngine's PlayerPrefs (engine not available here): a JSON file prefs.json under Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, object> prefs;

        /// <summary>
        /// Unlike Unity's fixed per-platform store, this one follows
        /// Application.persistentDataPath: when that path changes, the dictionary is loaded again
        /// from that folder's prefs.json, or starts empty if there is none.
        /// </summary>
        static Dictionary<string, object> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "prefs.json");
                if (path != file)
                {
                    file = path;
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(path))
                        foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                            prefs[p.Key] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : p.Value.GetString();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }

        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }

        public static void DeleteKey(string key) { Prefs.Remove(key); Save(); }

        public static void Save() { File.WriteAllText(Path.Combine(Application.persistentDataPath, "prefs.json"), JsonSerializer.Serialize(Prefs)); }
    }
}
