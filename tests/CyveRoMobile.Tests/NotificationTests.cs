/*
 * Drives a freshly signed-in device with push-token, notification, link and tap commands, then
 * checks the resulting screen or what the back office recorded. Each test disposes its device and
 * back office through using.
 */
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// What reaches the app from outside: push messages, links, and the reader app it opens.
    /// </summary>
    public class NotificationTests
    {
        [Fact]
        public void PushToken_ReachesTheBackOffice_AndATappedNotificationRefreshesTheWorkOrders()
        {
            using SignedInDevice app = new SignedInDevice();
            // Registering the token on the device must send it to the back office, which keeps it
            // under the signed-in user.
            app.Execute("pushtoken token-1");
            Assert.Equal("token-1", app.BackOffice.PushToken("amartin"));

            // The work order is assigned only on the back office, so the device can learn of it
            // only by refreshing.
            Assert.True(app.BackOffice.AssignWorkOrder("OT1003", "amartin"));
            Assert.StartsWith("== MainActivity", app.Execute("notification workOrderAlertTechnician"));

            Assert.Contains("OT1003", app.Execute("tap homeWorkOrders"));
        }

        /// <summary>
        /// Four link types open their own activity. The "workorder" type is not handled, so Home
        /// stays shown.
        /// </summary>
        [Theory]
        [InlineData("AssetScreen", "== AssetActivity")]
        [InlineData("CreateWorkRequestFromAsset", "== MvxWorkRequestActivity")]
        [InlineData("CreateWorkOrderFromAsset", "== AppWorkOrderActivity")]
        [InlineData("MeterInputScreen", "== MeterInputsActivity")]
        [InlineData("workorder", "-- HomeFragment")]
        public void Link_OpensItsScreenForTheAssetOrIsIgnored(string type, string screen)
        {
            using SignedInDevice app = new SignedInDevice();

            Assert.Contains(screen, app.Execute("link comgalnerixapp://" + type + "?thingId=PMP-001"));
        }

        [Fact]
        public void ReaderTile_OpensTheReadersStorePageWhenTheReaderIsNotInstalled()
        {
            using SignedInDevice app = new SignedInDevice();

            // The reader is not installed on the device, so the tile sends the store page to the
            // browser, which comes to the front.
            Assert.Contains("in front: com.android.chrome https://play.google.com/store/apps/details?id=com.ubleam.www.reader",
                app.Execute("tap homeDeepLinking"));
        }
    }
}
