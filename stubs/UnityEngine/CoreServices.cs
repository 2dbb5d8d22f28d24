// Stand-in for the engine's services: UnityEngine.Debug, Application, PlayerPrefs (kept in a JSON file), Resources, Input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");

        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string[]> values = new Dictionary<string, string[]>();
        static string path;

        internal static string Path
        {
            get => path;
            set
            {
                path = value;
                values.Clear();
                if (path != null && File.Exists(path))
                {
                    foreach (KeyValuePair<string, string[]> kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
                    {
                        values[kv.Key] = kv.Value;
                    }
                }
            }
        }

        static void Set(string key, string type, string value)
        {
            values[key] = new[] { type, value };
            // Each set or delete rewrites the whole JSON file at once, where Unity writes changes
            // to disk on PlayerPrefs.Save or when the application quits.
            Write();
        }

        static string Get(string key, string type) => values.TryGetValue(key, out string[] v) && v[0] == type ? v[1] : null;

        public static void SetString(string key, string value) => Set(key, "s", value);

        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));

        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Write();
        }

        static void Write()
        {
            if (path != null)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(values));
            }
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object asset) && asset ? asset : null;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Load(path) ?? Blank(path, systemTypeInstance);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                return go.GetComponent(systemTypeInstance);
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // Art and sound are not made: a picture or sound that nothing registered is one blank placeholder per file, named after it.
        static Object Blank(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (name.Length == 0 || !(type == typeof(Sprite) && path.StartsWith("pic/") || type == typeof(AudioClip) && path.StartsWith("sound/")))
            {
                return null;
            }
            Object blank = type == typeof(Sprite) ? new Sprite(name) : new AudioClip(name);
            Engine.resources[path] = blank;
            return blank;
        }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>
        /// An axis the host never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis missing from its input settings.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Engine.axes.TryGetValue(axisName, out float v) ? v : 0f;
    }
}
