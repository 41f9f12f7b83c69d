using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;

namespace CyveRo.Mobile.Core.Sal.Update
{
    /// <summary>
    /// Brings the local database to the schema of the migrations shipped in the core. Each
    /// migration applied is recorded, with the SHA-512 of its text, in the Migration table, which
    /// this service makes itself; a recorded migration whose text has changed since is refused.
    /// </summary>
    public class FluentMigrationService : IFluentMigrationService
    {
        private const string MigrationTableName = "Migration";

        private readonly IDbAdminService dbAdminService;
        private readonly IMigrationReader migrationReader;
        private readonly ISha512Service sha512Service;

        public FluentMigrationService(IDbAdminService dbAdminService, IMigrationReader migrationReader, ISha512Service sha512Service)
        {
            this.dbAdminService = dbAdminService;
            this.migrationReader = migrationReader;
            this.sha512Service = sha512Service;
        }

        /// <summary>
        /// Empties every table but the migration record, keeping the schema.
        /// </summary>
        public async Task ClearAllTables()
        {
            foreach (var tableName in await GetTableNamesAsync())
            {
                if (tableName != MigrationTableName)
                    await dbAdminService.ExecuteNonQueryAsync($"delete from \"{tableName.Replace("\"", "\"\"")}\"");
            }
        }

        /// <summary>
        /// Runs the initial migration, which creates the tables, and records it.
        /// </summary>
        public async Task CreateInitial()
        {
            await CreateMigrationTableAsync();
            await ApplyAsync(await migrationReader.GetInitialMigrationAsync());
        }

        /// <summary>
        /// Applies, in order, each migration not yet recorded. A database without the initial
        /// migration recorded gets it run when it holds no table, or only recorded when its tables
        /// were made before migrations were recorded.
        /// </summary>
        public async Task DoMigrations()
        {
            await CreateMigrationTableAsync();
            var applied = await dbAdminService.QueryAsync<Migration>($"select Id, Sha512 from {MigrationTableName}");

            var initial = await migrationReader.GetInitialMigrationAsync();
            if (!IsApplied(initial, applied))
            {
                if ((await GetTableNamesAsync()).Any(x => x != MigrationTableName))
                    await SimulateInitial();
                else
                    await CreateInitial();
            }

            foreach (var migration in await migrationReader.GetMigrationsAsync())
            {
                if (!IsApplied(migration, applied))
                    await ApplyAsync(migration);
            }
        }

        /// <summary>
        /// Records the initial migration as applied without running it, for tables that exist
        /// already.
        /// </summary>
        public async Task SimulateInitial()
        {
            await CreateMigrationTableAsync();
            await RecordAsync(await migrationReader.GetInitialMigrationAsync());
        }

        private async Task ApplyAsync(Migration migration)
        {
            foreach (var query in migrationReader.GetQueriesFromOriginalText(migration.OriginalText))
                await dbAdminService.ExecuteNonQueryAsync(query);

            await RecordAsync(migration);
        }

        private async Task CreateMigrationTableAsync()
        {
            await dbAdminService.ExecuteNonQueryAsync($"create table if not exists {MigrationTableName} (Id varchar primary key not null, Sha512 varchar)");
        }

        private async Task<List<string>> GetTableNamesAsync()
        {
            var tables = await dbAdminService.QueryAsync<ObjectId>("select name as Id from sqlite_master where type = 'table'");
            return tables.Select(x => x.Id).ToList();
        }

        /// <summary>
        /// Throws when the migration was recorded with another text than the one shipped now.
        /// </summary>
        private bool IsApplied(Migration migration, List<Migration> applied)
        {
            var record = applied.FirstOrDefault(x => x.Id == migration.Id);
            if (record == null)
                return false;

            if (!sha512Service.Compare(migration.OriginalText, record.Sha512))
                throw new InvalidOperationException($"The migration {migration.Id} was changed after it was applied to the database.");

            return true;
        }

        private async Task RecordAsync(Migration migration)
        {
            await dbAdminService.ExecuteNonQueryAsync($"insert into {MigrationTableName} (Id, Sha512) values (?, ?)", migration.Id, migration.Sha512);
        }
    }
}
