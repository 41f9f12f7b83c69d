using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Core.Sal.Update
{
    /// <summary>
    /// Reads the database migrations shipped in the core as embedded SQL files named
    /// "Migrations.&lt;number&gt;_&lt;name&gt;.sql". In name order, the first one is the initial
    /// migration, which creates the tables; the others change them afterwards. A migration's Id is
    /// its file name without the extension.
    /// </summary>
    public class MigrationReader : IMigrationReader
    {
        private static readonly Regex migrationFileName = new Regex(@"\.Migrations\.(\d+_\w+)\.sql$");

        private readonly IEmbeddedContentReader embeddedContentReader;
        private readonly ISha512Service sha512Service;

        public MigrationReader(IEmbeddedContentReader embeddedContentReader, ISha512Service sha512Service)
        {
            this.embeddedContentReader = embeddedContentReader;
            this.sha512Service = sha512Service;
        }

        public async Task<Migration> GetInitialMigrationAsync()
        {
            var files = GetMigrationFiles();
            return await ReadMigrationAsync(files[0]);
        }

        /// <summary>
        /// The migrations after the initial one, in the order they are to be applied.
        /// </summary>
        public async Task<List<Migration>> GetMigrationsAsync()
        {
            var migrations = new List<Migration>();
            foreach (var file in GetMigrationFiles().Skip(1))
                migrations.Add(await ReadMigrationAsync(file));
            return migrations;
        }

        /// <summary>
        /// The statements of a script: its text cut at each ';', without the comment lines
        /// (starting with "--") and without empty statements.
        /// </summary>
        public List<string> GetQueriesFromOriginalText(string originalText)
        {
            var lines = originalText.Split('\n').Where(x => !x.TrimStart().StartsWith("--"));
            return string.Join("\n", lines)
                .Split(';')
                .Select(x => x.Trim())
                .Where(x => x.Length > 0)
                .ToList();
        }

        private List<string> GetMigrationFiles()
        {
            return embeddedContentReader.GetFilesFromAssembly(GetType().Assembly, migrationFileName);
        }

        private async Task<Migration> ReadMigrationAsync(string resourceName)
        {
            string text;
            using (var stream = embeddedContentReader.GetEmbeddedResourceStream(GetType().Assembly, resourceName))
            using (var reader = new StreamReader(stream))
            {
                text = await reader.ReadToEndAsync();
            }

            return new Migration
            {
                Id = migrationFileName.Match(resourceName).Groups[1].Value,
                OriginalText = text,
                Sha512 = sha512Service.GetSha512(text)
            };
        }
    }
}
