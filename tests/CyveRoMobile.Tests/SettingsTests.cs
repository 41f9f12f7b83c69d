/*
 * Runs settings jobs on the device: the log screen, changing and viewing the network, the about
 * screen and renewing a password. DeviceHost is used bare where no back office is needed.
 * SignedInDevice(null) starts an unconfigured app with its own back office. The helpers sign in
 * against a given back office and count work orders straight from the app's SQLite file.
 */
using System;
using System.IO;
using BackOffice;
using CyveRo.Mobile.Core.Interfaces;
using Device;
using DMA.Common.Enums;
using MvvmCross;
using SQLite;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Settings, about, logs and password jobs on the device.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void Logs_ShowTheFailedScanAndAreCleared()
        {
            using DeviceHost device = new DeviceHost();
            // A fresh, uniquely named data folder, so no earlier run's database or logs show up.
            device.Start(Path.Combine(Path.GetTempPath(), "cyvero-settings-" + Guid.NewGuid().ToString("N")));
            device.Execute("tap buttonQRCode");
            // Text that is not a back-office code makes the scan fail, and that failure is what
            // the log screen must show.
            device.Execute("scan not a code");
            device.Execute("dialog button positive");

            string logs = device.Execute("menu logs");
            // The label is read through the app's translation service, so the check holds in
            // whatever language the app uses.
            string invalid = Mvx.IoCProvider.Resolve<ITranslationsService>().GetLabel(Label.InvalidOrExpireQRCode);
            // "[0] " marks the first row of the log list.
            Assert.Contains("[0] ", logs);
            Assert.Contains(invalid, logs);

            // After clearing, the list has no first row.
            Assert.DoesNotContain("[0] ", device.Execute("tap logsClear"));
        }

        [Fact]
        public void ChangeNetwork_DropsThePreviousBackOfficesDataAndSignsInOnTheScannedOne()
        {
            using SignedInDevice app = new SignedInDevice(null);
            // The work order is assigned on the first back office only, so signing in there gives
            // 3 work orders against 2 on the second.
            app.BackOffice.AssignWorkOrder("OT1003", "amartin");
            SignIn(app, app.BackOffice);
            Assert.Equal(3, WorkOrders(app));
            using BackOfficeServer other = BackOfficeServer.Start("http://127.0.0.1:0", BackOfficeServer.DefaultDataFolder);

            // Drawer picks: index 3 opens a group, and its entry at index 4 opens the back-office
            // setup screen.
            app.Execute("menu home");
            app.Execute("pick menuList 3");
            Assert.Contains("-- BackOfficeFragment", app.Execute("pick menuList 4"));
            // The second server starts from the same default data on its own port. Ending at Home
            // means the sign-in there succeeded.
            Assert.Contains("-- HomeFragment", SignIn(app, other));

            // 2, not 3: the first back office's extra work order was dropped with its data.
            Assert.Equal(2, WorkOrders(app));
        }

        [Fact]
        public void SeeNetwork_ShowsTheServerAndSwitchesToAnother()
        {
            using SignedInDevice app = new SignedInDevice();
            app.Execute("menu home");
            app.Execute("pick menuList 3");

            // The network screen lists the current server's host and port. Picking configuration 1
            // switches the host to localhost.
            string network = app.Execute("pick menuList 5");
            Assert.Contains("| 127.0.0.1", network);
            Assert.Contains("| " + app.BackOffice.Url.Port, network);
            Assert.Contains("| localhost", app.Execute("pick networkConfigs 1"));
        }

        [Fact]
        public void About_ShowsTheAppAndBackOfficeVersions()
        {
            using SignedInDevice app = new SignedInDevice();
            app.Execute("menu home");

            string about = app.Execute("pick menuList 4");
            Assert.Contains("-- AboutFragment", about);
            Assert.Contains("| 1.0\n", about.Replace("\r", string.Empty));
            Assert.Contains("| 1.0.0.0", about);
        }

        [Fact]
        public void PasswordToRenew_IsRefusedWhenWeakAndRenewedOnTheBackOfficeWhenStrong()
        {
            using SignedInDevice app = new SignedInDevice(null);
            // This account's temporary password must be renewed, so the sign-in leads to the
            // password screen instead of Home.
            app.Scan("mx");
            app.Execute("dialog field 0 cdurand");
            app.Execute("dialog field 1 Temp-0001");
            Assert.Contains("-- EditPasswordFragment", app.Execute("dialog button positive"));
            app.Execute("type currentPassword Temp-0001");
            app.Execute("type newPassword password1");
            // A weak new password leaves the validate button disabled even when both fields match.
            Assert.Matches("validatePassword Button \"[^\"]*\" \\(disabled\\)", app.Execute("type confirmNewPassword password1"));

            app.Execute("type newPassword Zebra#Quartz-71");
            app.Execute("type confirmNewPassword Zebra#Quartz-71");
            Assert.Contains("-- HomeFragment", app.Execute("tap validatePassword"));
        }

        /// <summary>
        /// Runs a complete QR sign-in against the given back office and returns the screen after
        /// the dialog is confirmed.
        /// </summary>
        private static string SignIn(SignedInDevice app, BackOfficeServer backOffice)
        {
            app.Execute("tap buttonQRCode");
            app.Execute("scan " + backOffice.QrText("mx"));
            app.Execute("dialog field 0 amartin");
            app.Execute("dialog field 1 Maint-2024");
            return app.Execute("dialog button positive");
        }

        /// <summary>
        /// Opens the app's database file directly and counts the WorkOrder rows.
        /// </summary>
        private static int WorkOrders(SignedInDevice app)
        {
            using SQLiteConnection db = new SQLiteConnection(Path.Combine(app.Device.DataFolder, "cyveromobiledb.db3"));
            return db.ExecuteScalar<int>("select count(*) from WorkOrder");
        }
    }
}
