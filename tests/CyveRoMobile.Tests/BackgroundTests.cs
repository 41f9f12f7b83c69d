using System;
using System.IO;
using Device;
using Firebase;
using Firebase.Crashlytics;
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
    }
}
