// Stand-in for Xam.Plugins.Settings' CrossSettings: the app's settings, kept in settings.json in the app data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static FileSettings current;

        /// <summary>The settings of the current app data folder (a test may give each run its own HOME).</summary>
        public static ISettings Current
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
                if (current?.Folder != folder)
                    current = new FileSettings(folder);
                return current;
            }
        }
    }

    internal class FileSettings : ISettings
    {
        private readonly string file;
        private readonly Dictionary<string, string> values;

        public readonly string Folder;

        public FileSettings(string folder)
        {
            Folder = folder;
            file = Path.Combine(folder, "settings.json");
            values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue)
        {
            lock (values)
                return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            return bool.TryParse(GetValueOrDefault(key, (string)null), out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            lock (values)
            {
                // A null value removes the key, so the next read gives the caller's default.
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                File.WriteAllText(file, JsonSerializer.Serialize(values));
            }
            return true;
        }

        public bool AddOrUpdateValue(string key, bool value)
        {
            return AddOrUpdateValue(key, value.ToString());
        }
    }
}
