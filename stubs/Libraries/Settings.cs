// Stand-in for Plugin.Settings (Xam.Plugins.Settings): the phone's stored settings, kept as string key/values in
// a JSON file in the user's data folder (LocalApplicationData/Plugin.Settings/settings.json, or <fileName>.json).
// The path is computed on each access and the file is read on each access and written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string and bool overloads are declared here; the plugin's own ISettings also has
    /// overloads for int, long, double, float, decimal, Guid and DateTime values.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);

        void Remove(string key, string fileName = null);
        void Clear(string fileName = null);
        bool Contains(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    public class SettingsImplementation : ISettings
    {
        static readonly object gate = new object();
        static readonly CultureInfo inv = CultureInfo.InvariantCulture;

        static string PathOf(string fileName)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(folder, "Plugin.Settings", (fileName ?? "settings") + ".json");
        }

        static Dictionary<string, string> Read(string path)
        {
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        static void Write(string path, Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        static T Get<T>(string key, T defaultValue, string fileName, Func<string, T> parse)
        {
            lock (gate)
            {
                string text;
                return Read(PathOf(fileName)).TryGetValue(key, out text) && text != null ? parse(text) : defaultValue;
            }
        }

        static bool Set(string key, string value, string fileName)
        {
            lock (gate)
            {
                var path = PathOf(fileName);
                var values = Read(path);
                values[key] = value;
                Write(path, values);
                return true;
            }
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, fileName, s => s);
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, fileName, bool.Parse);

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value, fileName);
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value.ToString(inv), fileName);

        public void Remove(string key, string fileName = null)
        {
            lock (gate)
            {
                var path = PathOf(fileName);
                var values = Read(path);
                if (values.Remove(key))
                    Write(path, values);
            }
        }

        public void Clear(string fileName = null)
        {
            lock (gate)
            {
                Write(PathOf(fileName), new Dictionary<string, string>());
            }
        }

        public bool Contains(string key, string fileName = null)
        {
            lock (gate)
            {
                return Read(PathOf(fileName)).ContainsKey(key);
            }
        }
    }
}
