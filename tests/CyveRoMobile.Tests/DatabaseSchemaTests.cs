/*
 * Builds the app's database outside the device, in a fresh temporary folder, by running the
 * upgrade service over a DbAdminService backed by a plain SQLite file. One test checks that the
 * work-order and work-request reads run on the new tables. The other saves two back-office work
 * orders, then inserts orphan child rows through a raw connection, and checks that each work order
 * still reads back only its own children. The private helper classes supply the SQLite factory,
 * the file paths and the app version information the upgrade reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.DL;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Core.Models;
using CyveRo.Mobile.Core.Sal;
using CyveRo.Mobile.Core.Sal.Crypto;
using CyveRo.Mobile.Core.Sal.Update;
using MvvmCross.Logging;
using SQLite;
using Xunit;

namespace CyveRoMobile.Tests
{
    /// <summary>
    /// The database the app start creates holds what the work-order and work-request code reads.
    /// </summary>
    public class DatabaseSchemaTests
    {
        [Fact]
        public async Task UpgradeCreatesTheTablesThatWorkOrdersAndWorkRequestsRead()
        {
            // A GUID folder gives each test its own database file.
            var db = await UpgradedDatabase(Path.Combine(Path.GetTempPath(), "schema-" + Guid.NewGuid().ToString("N"), "app.db3"));

            // Empty results on a fresh database show that these queries run against the tables the
            // upgrade created.
            Assert.Empty(db.GetAllWorkOrdersId(true, true, true, true, true, "pump", "u1", true));
            Assert.Empty(db.GetAllWorkRequestIds("pump", "r1", true, true, true));
            Assert.Empty(await db.GetBackOfficeWorkOrdersWithChilds());
            Assert.Empty(await db.GetBackOfficeWorkRequestsWithChilds());
            Assert.Empty(await db.GetAppWorkOrdersWithChilds());
        }

        [Fact]
        public async Task WorkOrdersKeepTheirChildren_WhenAChildOfAGoneParentSortsBeforeThem()
        {
            string path = Path.Combine(Path.GetTempPath(), "schema-" + Guid.NewGuid().ToString("N"), "app.db3");
            var db = await UpgradedDatabase(path);
            var workOrders = new List<WorkOrder>();
            // Work order Wn gets state Sn and one job task Jn with file Fn, so each child's id can
            // be derived from its parent's id.
            foreach (string id in new[] { "W1", "W2" })
                workOrders.Add(new WorkOrder
                {
                    Id = id,
                    AuthorizedStates = new List<WOAuthorizedState> { new WOAuthorizedState { Id = "S" + id } },
                    JobTasks = new List<WOJobTask> { new WOJobTask { Id = "J" + id, Files = new List<WOJobTaskFile> { new WOJobTaskFile { Id = "F" + id } } } }
                });
            await db.SaveBackOfficeWorkOrders(workOrders);
            using (var raw = new SQLiteConnection(path))
            {
                // A state left by a work order that is gone, and a file left by a job task that the back office dropped.
                raw.Insert(new WOAuthorizedState { Id = "S0", RefWO = "W0" });
                // F0 belongs to W1 but to job task J0, which W1 does not have; F0 also sorts
                // before F1.
                raw.Insert(new WOJobTaskFile { Id = "F0", RefWO = "W1", RefJobTask = "J0" });
            }

            var read = await db.GetBackOfficeWorkOrdersWithChilds();

            // Each work order must keep exactly its own state, so an orphan row must neither be
            // attached to it nor displace its match.
            Assert.All(read, wo => Assert.Equal("S" + wo.Id, Assert.Single(wo.AuthorizedStates).Id));
            // Likewise each work order keeps one job task holding only its own file.
            Assert.All(read, wo => Assert.Equal("F" + wo.Id, Assert.Single(Assert.Single(wo.JobTasks).Files).Id));
        }

        private static async Task<DbAdminService> UpgradedDatabase(string path)
        {
            // SQLite does not create folders, so the database's folder must exist before the
            // connection opens the file.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var db = new DbAdminService(new FileSqliteFactory(), new FilePath(path), new MvxLogProvider(),
                new CultureAndGlobalizationService(), new SqlQueryHelperFactory());
            var sha512 = new Sha512Service();
            // The same SHA-512 service serves both the migration reader and the migration service.
            var upgrade = new UpgradeService(new FluentMigrationService(db, new MigrationReader(new EmbeddedContentReader(), sha512), sha512),
                new FirstLaunch(), new MainSettings(new SettingsFactory()));
            // The upgrade creates the tables before the database is returned to the tests.
            await upgrade.Upgrade();
            return db;
        }

        private class FileSqliteFactory : IGMSqliteFactory
        {
            public SQLiteConnection Create(string path) => new SQLiteConnection(path);
        }

        private class FilePath : IAppGMPath
        {
            public FilePath(string dbPath) => DBPath = dbPath;

            /// <summary>
            /// Back-office files go to the database's folder, which keeps them inside the temporary
            /// folder as well.
            /// </summary>
            public string BackOfficeFilePath => Path.GetDirectoryName(DBPath);

            public string DBPath { get; }
        }

        private class FirstLaunch : IAppInfoService
        {
            public int PackageAppVersion => 100;

            /// <summary>
            /// The stored version (-1) is lower than the package version (100).
            /// </summary>
            public int SettingsAppVersion { get; set; } = -1;
        }
    }
}
