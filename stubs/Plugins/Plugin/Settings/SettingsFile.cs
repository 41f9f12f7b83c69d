// Stand-in for Xam.Plugins.Settings' platform store (Android's shared preferences): the values live in a JSON file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    /// <summary>
    /// Settings store kept in one JSON file (key to text); every change is written to the file at once.
    /// </summary>
    public class SettingsFile : ISettings
    {
        private readonly object sync = new object();
        private readonly string path;
        private readonly Dictionary<string, string> values;

        /// <summary>
        /// Opens the store of the file, reading the values it already holds.
        /// </summary>
        public SettingsFile(string path)
        {
            this.path = path;
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Returns the stored int of the key, or the default when the key is absent.
        /// </summary>
        public int GetValueOrDefault(string key, int defaultValue)
        {
            string text = Read(key);
            return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the stored bool of the key, or the default when the key is absent.
        /// </summary>
        public bool GetValueOrDefault(string key, bool defaultValue)
        {
            string text = Read(key);
            return text == null ? defaultValue : bool.Parse(text);
        }

        /// <summary>
        /// Returns the stored string of the key, or the default when the key is absent.
        /// </summary>
        public string GetValueOrDefault(string key, string defaultValue)
        {
            return Read(key) ?? defaultValue;
        }

        /// <summary>
        /// Returns the stored date (UTC, kept as ticks) of the key, or the default when the key is absent.
        /// </summary>
        public DateTime GetValueOrDefault(string key, DateTime defaultValue)
        {
            string text = Read(key);
            return text == null ? defaultValue : new DateTime(long.Parse(text, CultureInfo.InvariantCulture), DateTimeKind.Utc);
        }

        /// <summary>
        /// Stores the value under the key; true when the file was written.
        /// </summary>
        public bool AddOrUpdateValue(string key, int value)
        {
            return Write(key, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stores the value under the key; true when the file was written.
        /// </summary>
        public bool AddOrUpdateValue(string key, bool value)
        {
            return Write(key, value.ToString());
        }

        /// <summary>
        /// Stores the value under the key (a null value removes the key); true when the file was written.
        /// </summary>
        public bool AddOrUpdateValue(string key, string value)
        {
            return Write(key, value);
        }

        /// <summary>
        /// Stores the date as UTC ticks under the key; true when the file was written.
        /// </summary>
        public bool AddOrUpdateValue(string key, DateTime value)
        {
            return Write(key, value.ToUniversalTime().Ticks.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Removes the key and its value.
        /// </summary>
        public void Remove(string key)
        {
            Write(key, null);
        }

        /// <summary>
        /// Removes every key.
        /// </summary>
        public void Clear()
        {
            lock (sync)
            {
                values.Clear();
                Save();
            }
        }

        /// <summary>
        /// True when a value is stored under the key.
        /// </summary>
        public bool Contains(string key)
        {
            lock (sync)
            {
                return values.ContainsKey(key);
            }
        }

        private string Read(string key)
        {
            lock (sync)
            {
                values.TryGetValue(key, out string text);
                return text;
            }
        }

        private bool Write(string key, string text)
        {
            lock (sync)
            {
                if (text == null)
                    values.Remove(key);
                else
                    values[key] = text;
                return Save();
            }
        }

        private bool Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonSerializer.Serialize(values));
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
