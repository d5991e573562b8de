/*
 * Engine stand-in (not Unity): assets, JSON and saved prefs. Resources.Load reads a ScriptableObject
 * from Resources/<path>.json beside the program; JsonUtility reads and writes public fields; and
 * PlayerPrefs keeps its values in a JSON file under Application.persistentDataPath, written by Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>A folder beside the program unless set otherwise.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!typeof(ScriptableObject).IsAssignableFrom(typeof(T)) || !File.Exists(file)) return null;
            var asset = (T)JsonUtility.FromJson(File.ReadAllText(file), typeof(T));
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object value) => JsonSerializer.Serialize(value, value.GetType(), options);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>Blank text gives null; text that is not JSON of the type throws ArgumentException.</summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            try { return JsonSerializer.Deserialize(json, type, options); }
            catch (JsonException error) { throw new ArgumentException(error.Message, nameof(json), error); }
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string value) && int.TryParse(value, out int number) ? number : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
