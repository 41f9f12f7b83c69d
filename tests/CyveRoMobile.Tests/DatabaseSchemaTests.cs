using System;
using System.IO;
using System.Threading.Tasks;
using CyveRo.Mobile.Core.DL;
using CyveRo.Mobile.Core.Helpers;
using CyveRo.Mobile.Core.Interfaces;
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
            var folder = Path.Combine(Path.GetTempPath(), "schema-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var db = new DbAdminService(new FileSqliteFactory(), new FilePath(Path.Combine(folder, "app.db3")), new MvxLogProvider(),
                new CultureAndGlobalizationService(), new SqlQueryHelperFactory());
            var sha512 = new Sha512Service();
            var upgrade = new UpgradeService(new FluentMigrationService(db, new MigrationReader(new EmbeddedContentReader(), sha512), sha512),
                new FirstLaunch(), new MainSettings(new SettingsFactory()));

            await upgrade.Upgrade();

            Assert.Empty(db.GetAllWorkOrdersId(true, true, true, true, true, "pump", "u1", true));
            Assert.Empty(db.GetAllWorkRequestIds("pump", "r1", true, true, true));
            Assert.Empty(await db.GetBackOfficeWorkOrdersWithChilds());
            Assert.Empty(await db.GetBackOfficeWorkRequestsWithChilds());
            Assert.Empty(await db.GetAppWorkOrdersWithChilds());
        }

        private class FileSqliteFactory : IGMSqliteFactory
        {
            public SQLiteConnection Create(string path) => new SQLiteConnection(path);
        }

        private class FilePath : IAppGMPath
        {
            public FilePath(string dbPath) => DBPath = dbPath;

            public string BackOfficeFilePath => Path.GetDirectoryName(DBPath);

            public string DBPath { get; }
        }

        private class FirstLaunch : IAppInfoService
        {
            public int PackageAppVersion => 100;

            public int SettingsAppVersion { get; set; } = -1;
        }
    }
}
