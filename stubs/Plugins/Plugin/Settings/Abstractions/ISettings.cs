// Stand-in for Xam.Plugins.Settings' ISettings (Plugin.Settings.Abstractions): the typed key/value store of the app.
using System;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Key/value store of the app's settings, kept between runs.
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// Returns the stored int of the key, or the default when the key is absent.
        /// </summary>
        int GetValueOrDefault(string key, int defaultValue);

        /// <summary>
        /// Returns the stored bool of the key, or the default when the key is absent.
        /// </summary>
        bool GetValueOrDefault(string key, bool defaultValue);

        /// <summary>
        /// Returns the stored string of the key, or the default when the key is absent.
        /// </summary>
        string GetValueOrDefault(string key, string defaultValue);

        /// <summary>
        /// Returns the stored date (UTC) of the key, or the default when the key is absent.
        /// </summary>
        DateTime GetValueOrDefault(string key, DateTime defaultValue);

        /// <summary>
        /// Stores the value under the key; true when the store was written.
        /// </summary>
        bool AddOrUpdateValue(string key, int value);

        /// <summary>
        /// Stores the value under the key; true when the store was written.
        /// </summary>
        bool AddOrUpdateValue(string key, bool value);

        /// <summary>
        /// Stores the value under the key (a null value removes the key); true when the store was written.
        /// </summary>
        bool AddOrUpdateValue(string key, string value);

        /// <summary>
        /// Stores the date (as UTC) under the key; true when the store was written.
        /// </summary>
        bool AddOrUpdateValue(string key, DateTime value);

        /// <summary>
        /// Removes the key and its value.
        /// </summary>
        void Remove(string key);

        /// <summary>
        /// Removes every key.
        /// </summary>
        void Clear();

        /// <summary>
        /// True when a value is stored under the key.
        /// </summary>
        bool Contains(string key);
    }
}
