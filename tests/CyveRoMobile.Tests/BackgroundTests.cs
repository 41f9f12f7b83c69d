/*
 * Restarts the app on its existing data folder to check the work done at start: crash reporting
 * set up from the splash screen for the signed-in user, and, after the Migration table is dropped
 * and the version name raised, a database upgrade that records its migrations and shows the update
 * message on the first start only.
 */
using System;
using System.IO;
using Android.Host;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Enums;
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
        public void Start_SetsUpCrashReportingFromTheSplashScreenForTheSignedInUser()
        {
            using SignedInDevice app = new SignedInDevice();
            // Stopping and starting on the same data folder keeps the sign-in, so the start passes
            // through the splash screen.
            app.Device.Stop();
            app.Device.Start(app.Device.DataFolder);

            Assert.Equal("SplashScreen", FirebaseApp.Instance.Context.GetType().Name);
            Assert.True(FirebaseCrashlytics.Instance.CollectionEnabled);
            Assert.Equal("U1", FirebaseCrashlytics.Instance.UserId);
        }

        [Fact]
        public void NextLaunchOfANewerApp_RecordsTheMigrationsOfAnOlderDatabaseAndSaysOnceOnHomeThatItWasUpdated()
        {
            using SignedInDevice app = new SignedInDevice();
            string database = Path.Combine(app.Device.DataFolder, "cyveromobiledb.db3");
            app.Device.Stop();
            // Tables made before the app recorded its migrations.
            using (SQLiteConnection db = new SQLiteConnection(database))
                db.Execute("drop table Migration");
            // The label is wrapped in quotes because the screen dump shows text views' values that
            // way.
            string updated = "\"" + Mvx.IoCProvider.Resolve<ITranslationsService>().GetLabel(Label.APP_UPDATE_SUCCEEDED) + "\"";

            // AppHost is static and shared with other tests, so the finally block puts the version
            // name back to 1.0.
            AppHost.VersionName = "1.1";
            try
            {
                Assert.Contains(updated, app.Device.Start(app.Device.DataFolder));
                using (SQLiteConnection db = new SQLiteConnection(database))
                    Assert.Equal(new[] { "0001_Initial" }, db.QueryScalars<string>("select Id from Migration"));
                app.Device.Stop();

                // A second start at the same version goes straight to Home without the update
                // message.
                string next = app.Device.Start(app.Device.DataFolder);
                Assert.Contains("-- HomeFragment", next);
                Assert.DoesNotContain(updated, next);
            }
            finally
            {
                AppHost.VersionName = "1.0";
            }
        }
    }
}
