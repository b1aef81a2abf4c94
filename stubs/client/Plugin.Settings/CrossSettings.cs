// Stand-in for Plugin.Settings: CrossSettings.Current, a store that persists each change to a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Every overload ignores fileName, so all keys share the one JSON file. In Plugin.Settings, a
    /// file name picks a separate store, such as a named SharedPreferences file on Android or an
    /// NSUserDefaults suite on iOS.
    /// </summary>
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Assembly.GetEntryAssembly()?.GetName().Name ?? "BraviTra", "Settings.json")));

        public static ISettings Current => current.Value;
    }

    /// <summary>Keeps every value as invariant text in one JSON object and rewrites the file on each change.</summary>
    public class FileSettings : ISettings
    {
        private readonly object syncRoot = new object();
        private readonly string path;
        private readonly Dictionary<string, string> values;

        public FileSettings(string path)
        {
            this.path = path;
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        private T Get<T>(string key, T defaultValue, Func<string, T> parse)
        {
            lock (syncRoot)
            {
                return values.TryGetValue(key, out string text) ? (text == null ? default : parse(text)) : defaultValue;
            }
        }

        private bool Set(string key, string text)
        {
            lock (syncRoot)
            {
                values[key] = text;
                Save();
                return true;
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        private static string Text(IFormattable value) => value.ToString(null, CultureInfo.InvariantCulture);

        public decimal GetValueOrDefault(string key, decimal defaultValue, string fileName = null) => Get(key, defaultValue, t => decimal.Parse(t, CultureInfo.InvariantCulture));
        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, bool.Parse);
        public long GetValueOrDefault(string key, long defaultValue, string fileName = null) => Get(key, defaultValue, t => long.Parse(t, CultureInfo.InvariantCulture));
        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, t => t);
        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) => Get(key, defaultValue, t => int.Parse(t, CultureInfo.InvariantCulture));
        public float GetValueOrDefault(string key, float defaultValue, string fileName = null) => Get(key, defaultValue, t => float.Parse(t, CultureInfo.InvariantCulture));
        public DateTime GetValueOrDefault(string key, DateTime defaultValue, string fileName = null) => Get(key, defaultValue, t => DateTime.Parse(t, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind));
        public Guid GetValueOrDefault(string key, Guid defaultValue, string fileName = null) => Get(key, defaultValue, Guid.Parse);
        public double GetValueOrDefault(string key, double defaultValue, string fileName = null) => Get(key, defaultValue, t => double.Parse(t, CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, decimal value, string fileName = null) => Set(key, Text(value));
        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, long value, string fileName = null) => Set(key, Text(value));
        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, Text(value));
        public bool AddOrUpdateValue(string key, float value, string fileName = null) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, DateTime value, string fileName = null) => Set(key, value.ToString("o", CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, Guid value, string fileName = null) => Set(key, value.ToString());
        public bool AddOrUpdateValue(string key, double value, string fileName = null) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        /// <summary>
        /// Clear empties every key whatever fileName says, whereas the library clears only the
        /// named store.
        /// </summary>
        public void Clear(string fileName = null)
        {
            lock (syncRoot)
            {
                values.Clear();
                Save();
            }
        }
    }
}
