/*
 * Keeps string sets under string keys. Reads and key checks are synchronous and take a
 * caller-supplied default set, while clearing, removing and writing return tasks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    /// <summary>
    /// Preferences service using database to store
    /// </summary>
    public interface IPreferencesInDatabaseService
    {
        #region Methods

        Task Clear();

        bool ContainsKey(string key);
        HashSet<string> Get(string key, HashSet<string> defaultValue);
        Task Remove(string key);
        Task Set(string key, HashSet<string> values);

        #endregion
    }
}
