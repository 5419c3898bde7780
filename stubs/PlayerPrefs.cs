// Stand-in for Unity's PlayerPrefs: string and int values kept in the JSON file playerprefs.json
// under Application.persistentDataPath, written on every change and on Save, read lazily and read again
// when persistentDataPath points somewhere else (Unity cannot run here).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Invalidate()
        {
            loadedFrom = null;
        }

        private static void EnsureLoaded()
        {
            string file = FilePath;
            if (file == loadedFrom)
                return;
            loadedFrom = file;
            values.Clear();
            if (!File.Exists(file))
                return;
            foreach (JProperty p in JObject.Parse(File.ReadAllText(file)).Properties())
            {
                switch (p.Value.Type)
                {
                    case JTokenType.Integer:
                        values[p.Name] = p.Value.Value<int>();
                        break;
                    case JTokenType.Float:
                        values[p.Name] = p.Value.Value<float>();
                        break;
                    default:
                        values[p.Name] = p.Value.Value<string>();
                        break;
                }
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            EnsureLoaded();
            return values.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
        }

        private static void Set(string key, object value)
        {
            EnsureLoaded();
            values[key] = value;
            // Every Set writes the whole file at once; Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            if (values.Remove(key))
                Save();
        }

        public static void Save()
        {
            EnsureLoaded();
            var json = new JObject();
            foreach (KeyValuePair<string, object> pair in values)
                json[pair.Key] = JToken.FromObject(pair.Value);
            File.WriteAllText(loadedFrom, json.ToString(Formatting.Indented));
        }
    }
}
