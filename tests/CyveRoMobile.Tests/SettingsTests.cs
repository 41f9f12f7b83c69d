using System;
using System.IO;
using CyveRo.Mobile.Core.Interfaces;
using Device;
using DMA.Common.Enums;
using MvvmCross;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Settings, about, logs and password jobs on the device.
    /// </summary>
    public class SettingsTests
    {
        private static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "cyvero-settings-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void Logs_ShowTheFailedScanAndAreCleared()
        {
            using DeviceHost device = new DeviceHost();
            device.Start(NewDataFolder());
            device.Execute("tap buttonQRCode");
            device.Execute("scan not a code");
            device.Execute("dialog button positive");

            string logs = device.Execute("menu logs");
            string invalid = Mvx.IoCProvider.Resolve<ITranslationsService>().GetLabel(Label.InvalidOrExpireQRCode);
            Assert.Contains("[0] ", logs);
            Assert.Contains(invalid, logs);

            Assert.DoesNotContain("[0] ", device.Execute("tap logsClear"));
        }
    }
}
