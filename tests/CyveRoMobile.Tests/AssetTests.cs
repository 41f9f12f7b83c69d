/*
 * Drives a signed-in device through the asset screens with text commands and checks the screen
 * dumps each command returns: searching the asset list by text and by a scanned code, opening an
 * asset's card with its work orders, files and history, and opening the asset tree from a work
 * order. Each test opens its own device and disposes it when the test ends.
 */
using System.Linq;
using Android.Content;
using Android.Host;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Assets (the back office's PMP-001 pump under the north site, with a manual, a closed and an open work order),
    /// from Home on the device.
    /// </summary>
    public class AssetTests
    {
        /// <summary>
        /// On OM the list holds the assets and components of the back office's asset kinds.
        /// </summary>
        [Fact]
        public void AssetList_FindsByTextAndByScannedCode()
        {
            using var d = SignedInDevice.OnOM();
            Assert.Contains("PMP-001-MOT", d.Execute("tap homeAssets"));

            // The search matches the description text: "pompe" finds PMP-001 through its label,
            // while VEH-003 is filtered out.
            string screen = d.Execute("type searchText pompe");
            Assert.Contains("[0] PMP-001 | Pompe eau de refroidissement 1", screen);
            Assert.DoesNotContain("VEH-003", screen);
            d.Execute("tap searchFlash");
            // A scan after tapping searchFlash writes the scanned code into the search box and
            // filters the list by it.
            screen = d.Execute("scan VEH-003");
            Assert.Contains("searchText EditText \"VEH-003\"", screen);
            Assert.Contains("[0] VEH-003", screen);
            d.Execute("tap searchFlash");
            // An unknown code gives a toast and leaves the list without any row.
            screen = d.Execute("scan NOPE-9");
            Assert.Contains("toast: ", screen);
            Assert.DoesNotContain("[0]", screen);
        }

        [Fact]
        public void AssetCard_ShowsTheServersLastAndNextWorkOrderItsFilesAndHistory()
        {
            using var d = new SignedInDevice();
            d.Execute("tap homeAssets");
            d.Execute("type searchText PMP-001");

            // Picking the first row opens the asset's card.
            string screen = d.Execute("pick searchItems 0");
            Assert.Contains("== AssetActivity", screen);
            Assert.Contains("assetLastWorkOrderCode TextView \"OT0950\"", screen);
            Assert.Contains("assetNextWorkOrderCode TextView \"OT1001\"", screen);
            // Indicator 2 shows the history list, with the closed work order OT0950.
            Assert.Contains("[0] OT0950 | Inspection annuelle", d.Execute("pick indicator 2"));
            d.Execute("pick indicator 1");
            // Indicator 1 shows the files; after fileDownload the manual's row carries the
            // download icon.
            Assert.Contains("[0] pump-manual.txt | <download_arrows>", d.Execute("tap fileDownload"));
            d.Execute("pick assetFiles 0");
            // Opening a downloaded file hands it to another app, so the last intent AppHost
            // recorded is a view action.
            Assert.Equal(Intent.ActionView, AppHost.ExternalIntents.Last().Action);
        }

        [Fact]
        public void AssetTree_ShowsTheWorkOrdersAssetUnderItsParents()
        {
            using var d = new SignedInDevice();
            d.Execute("tap homeWorkOrders");
            d.Execute("pick recyclerView 0");

            // Row 0 is the site at the top of the tree, and at least one row follows it.
            string screen = d.Execute("tap woInfoAssetTree");
            Assert.Contains("== AssetTreeActivity", screen);
            Assert.Contains("[0] SITE-N - Site nord", screen);
            Assert.Contains("[1] ", screen);
        }
    }
}
