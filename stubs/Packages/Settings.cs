// Stand-in for the Plugin.Settings package (CrossSettings.Current, ISettings): a key/value store
// kept as JSON in the file "Settings.json" of the app's folder (MyDocuments), so values survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool AddOrUpdateValue<T>(string key, T value);

        void Remove(string key);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    internal class FileSettings : ISettings
    {
        private readonly object gate = new object();

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Settings.json");

        private Dictionary<string, JToken> Load() =>
            File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JToken>()
                : new Dictionary<string, JToken>();

        private void Save(Dictionary<string, JToken> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            lock (gate)
            {
                return Load().TryGetValue(key, out var value) ? value.ToObject<T>() : defaultValue;
            }
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            lock (gate)
            {
                var values = Load();
                // Any value Json.NET can serialize is stored, unlike Plugin.Settings, which takes
                // only a fixed set of simple types and throws ArgumentException for others.
                values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                Save(values);
                return true;
            }
        }

        public void Remove(string key)
        {
            lock (gate)
            {
                var values = Load();
                if (values.Remove(key))
                {
                    Save(values);
                }
            }
        }
    }
}
