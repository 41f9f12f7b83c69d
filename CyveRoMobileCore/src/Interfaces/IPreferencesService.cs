/*
 * Defines a synchronous key-value preferences contract with typed overloads for bool, int, double,
 * float, DateTime, string and long. Each Get takes a default value of the same type, which also
 * selects the overload, and the Set overloads cover the same seven types.
 */
using System;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IPreferencesService
    {
        #region Methods

        /// <summary>
        /// Clear and Remove return nothing here, unlike the task-returning database-backed
        /// contract.
        /// </summary>
        void Clear();
        bool ContainsKey(string key);
        bool Get(string key, bool defaultValue);
        int Get(string key, int defaultValue);
        double Get(string key, double defaultValue);
        float Get(string key, float defaultValue);
        DateTime Get(string key, DateTime defaultValue);
        string Get(string key, string defaultValue);
        long Get(string key, long defaultValue);
        void Remove(string key);
        void Set(string key, float value);
        void Set(string key, double value);
        void Set(string key, int value);
        void Set(string key, bool value);
        void Set(string key, string value);
        void Set(string key, DateTime value);
        void Set(string key, long value);

        #endregion
    }
}
