using System;
using System.IO;
using Android.Host;
using CyveRo.Mobile.Core.Helpers;
using Device;
using Firebase;
using Firebase.Crashlytics;
using MvvmCross;
using SQLite;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// What the app does at start without the user: crash reporting, database upgrade.
    /// </summary>
    public class BackgroundTests
    {
        [Fact]
        public void Start_SetsUpCrashReportingFromTheSplashScreen()
        {
            using DeviceHost device = new DeviceHost();
            device.Start(Path.Combine(Path.GetTempPath(), "cyvero-crash-" + Guid.NewGuid().ToString("N")));

            Assert.Equal("SplashScreen", FirebaseApp.Instance.Context.GetType().Name);
            Assert.True(FirebaseCrashlytics.Instance.CollectionEnabled);
        }

        [Fact]
        public void NextLaunchOfANewerApp_RecordsTheMigrationsOfAnOlderDatabaseAndWarnsOnce()
        {
            string data = Path.Combine(Path.GetTempPath(), "cyvero-upgrade-" + Guid.NewGuid().ToString("N"));
            using (DeviceHost first = new DeviceHost())
                first.Start(data);
            // Tables made before the app recorded its migrations.
            using (SQLiteConnection db = new SQLiteConnection(Path.Combine(data, "cyveromobiledb.db3")))
                db.Execute("drop table Migration");

            using DeviceHost device = new DeviceHost();
            AppHost.VersionName = "1.1";
            try
            {
                device.Start(data);
            }
            finally
            {
                AppHost.VersionName = "1.0";
            }

            using (SQLiteConnection db = new SQLiteConnection(Path.Combine(data, "cyveromobiledb.db3")))
                Assert.Equal(new[] { "0001_Initial" }, db.QueryScalars<string>("select Id from Migration"));
            Assert.True(Mvx.IoCProvider.Resolve<IMainSettings>().MustShowAfterUpgradeWarning);
        }
    }
}
