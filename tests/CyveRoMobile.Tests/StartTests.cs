using System;
using System.IO;
using System.Linq;
using CyveRo.Mobile.Core.Interfaces;
using Device;
using DMA.Common.Enums;
using MvvmCross;
using SQLite;
using Xunit;

// The device (Android, MvvmCross, the app) is one per process: tests that drive it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// The app's start as the launcher does it, on the device stand-in.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstLaunch_ShowsQrSetupAndCreatesTheDatabase()
        {
            string data = Path.Combine(Path.GetTempPath(), "cyvero-start-" + Guid.NewGuid().ToString("N"));
            using DeviceHost device = new DeviceHost();

            string screen = device.Start(data);

            Assert.StartsWith("== MainActivity", screen);
            Assert.Contains("-- BackOfficeFragment", screen);
            string qrLabel = Mvx.IoCProvider.Resolve<ITranslationsService>().GetLabel(Label.QRCode);
            Assert.Contains("buttonQRCode Button \"" + qrLabel + "\"", screen);
            using SQLiteConnection db = new SQLiteConnection(Path.Combine(data, "cyveromobiledb.db3"));
            string[] tables = db.QueryScalars<string>("select name from sqlite_master where type = 'table'").ToArray();
            Assert.Contains("Translation", tables);
            Assert.Contains("WorkOrder", tables);
        }
    }
}
