/*
 * Contract that supplies database migrations, an initial one and a list, and splits raw migration
 * text into separate query strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyveRo.Mobile.Core.Interfaces
{
    public interface IMigrationReader
    {
        Task<Migration> GetInitialMigrationAsync();
        Task<List<Migration>> GetMigrationsAsync();
        List<string> GetQueriesFromOriginalText(string originalText);
    }
}
