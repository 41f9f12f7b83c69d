// Stand-in for Android.OS.Bundle: a map of named values passed between components.
using System.Collections.Generic;

namespace Android.OS
{
    /// <summary>
    /// Named values (extras, saved state, fragment arguments).
    /// </summary>
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Creates an empty bundle.
        /// </summary>
        public Bundle()
        {
        }

        /// <summary>
        /// Creates a copy of the bundle.
        /// </summary>
        public Bundle(Bundle other)
        {
            if (other != null)
                PutAll(other);
        }

        /// <summary>
        /// Number of values.
        /// </summary>
        public int Size()
        {
            return values.Count;
        }

        /// <summary>
        /// True when the bundle holds no value.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return values.Count == 0;
            }
        }

        /// <summary>
        /// Names of the values.
        /// </summary>
        public ICollection<string> KeySet()
        {
            return values.Keys;
        }

        /// <summary>
        /// True when a value is stored under the key.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return key != null && values.ContainsKey(key);
        }

        /// <summary>
        /// The value stored under the key, or null.
        /// </summary>
        public Java.Lang.Object Get(string key)
        {
            return Android.Runtime.JavaObject.Wrap(GetValue(key));
        }

        /// <summary>
        /// Removes the value of the key.
        /// </summary>
        public void Remove(string key)
        {
            values.Remove(key);
        }

        /// <summary>
        /// Removes every value.
        /// </summary>
        public void Clear()
        {
            values.Clear();
        }

        /// <summary>
        /// Copies every value of the other bundle into this one.
        /// </summary>
        public void PutAll(Bundle other)
        {
            foreach (KeyValuePair<string, object> pair in other.values)
                values[pair.Key] = pair.Value;
        }

        /// <summary>
        /// Stores a string.
        /// </summary>
        public void PutString(string key, string value)
        {
            values[key] = value;
        }

        /// <summary>
        /// The string of the key, or null.
        /// </summary>
        public string GetString(string key)
        {
            return GetValue(key) as string;
        }

        /// <summary>
        /// The string of the key, or the default.
        /// </summary>
        public string GetString(string key, string defaultValue)
        {
            return GetValue(key) as string ?? defaultValue;
        }

        /// <summary>
        /// Stores an int.
        /// </summary>
        public void PutInt(string key, int value)
        {
            values[key] = value;
        }

        /// <summary>
        /// The int of the key, or 0.
        /// </summary>
        public int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        /// <summary>
        /// The int of the key, or the default.
        /// </summary>
        public int GetInt(string key, int defaultValue)
        {
            return GetValue(key) is int value ? value : defaultValue;
        }

        /// <summary>
        /// Stores a long.
        /// </summary>
        public void PutLong(string key, long value)
        {
            values[key] = value;
        }

        /// <summary>
        /// The long of the key, or the default.
        /// </summary>
        public long GetLong(string key, long defaultValue = 0)
        {
            return GetValue(key) is long value ? value : defaultValue;
        }

        /// <summary>
        /// Stores a bool.
        /// </summary>
        public void PutBoolean(string key, bool value)
        {
            values[key] = value;
        }

        /// <summary>
        /// The bool of the key, or the default.
        /// </summary>
        public bool GetBoolean(string key, bool defaultValue = false)
        {
            return GetValue(key) is bool value ? value : defaultValue;
        }

        /// <summary>
        /// Stores a parcelable value.
        /// </summary>
        public void PutParcelable(string key, IParcelable value)
        {
            values[key] = value;
        }

        /// <summary>
        /// The parcelable value of the key, or null.
        /// </summary>
        public IParcelable GetParcelable(string key)
        {
            return GetValue(key) as IParcelable;
        }

        /// <summary>
        /// Stores a nested bundle.
        /// </summary>
        public void PutBundle(string key, Bundle value)
        {
            values[key] = value;
        }

        /// <summary>
        /// The nested bundle of the key, or null.
        /// </summary>
        public Bundle GetBundle(string key)
        {
            return GetValue(key) as Bundle;
        }

        internal void PutValue(string key, object value)
        {
            values[key] = value;
        }

        internal object GetValue(string key)
        {
            if (key == null)
                return null;
            values.TryGetValue(key, out object value);
            return value;
        }
    }
}
