/*
 * Stores preferences as rows in the settings table through the database service, where one key can
 * own several rows, one per string value. Get rebuilds a set from the values of the rows under a
 * key, Set replaces them, ContainsKey tests whether any row exists, and Remove and Clear delete
 * the rows of one key or of every key.
 */
using CyveRo.Mobile.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Sal
{
    public class PreferencesInDatabaseService : IPreferencesInDatabaseService
    {
        private readonly IDBService _DBService;

        public PreferencesInDatabaseService(IDBService dBService)
        {
            _DBService = dBService;
        }

        public async Task Clear()
        {
            await _DBService.DeleteAllSettingsAsync();
        }

        public bool ContainsKey(string key)
        {
            // True as soon as at least one row carries the key, whatever its value.
            return _DBService.GetSettingByKey(key).Count() > 0;
        }

        public HashSet<string> Get(string key, HashSet<string> defaultValue)
        {
            // Rows under the same key with equal values collapse into one entry of the set.
            return new HashSet<string>(_DBService.GetSettingByKey(key).Select(c => c.Value)?.ToList());
        }

        public async Task Remove(string key)
        {
            await _DBService.DeleteSettingsAsync(key);
        }

        /// <summary>
        /// Rows already under the key are removed, then values are added as new rows with fresh ids.
        /// A null or empty set deletes the key instead.
        /// </summary>
        public async Task Set(string key, HashSet<string> values)
        {
            if (values?.Count > 0)
            {
                // The new rows are all built before anything is deleted.
                List<Models.Setting> settings = new List<Models.Setting>();
                foreach (string val in values)
                {
                    settings.Add(new Models.Setting()
                    {
                        Id = Guid.NewGuid().ToString(),
                        Key = key,
                        Value = val
                    });
                }

                // Deleting first means that values dropped from the set do not remain beside the
                // new rows, so a later Get returns exactly the values just saved.
                await _DBService.DeleteSettingsAsync(key);
                await _DBService.SaveSettingsAsync(settings);
            }
            else
            {
                await _DBService.DeleteSettingsAsync(key);
            }
        }
    }
}
