/*
 * Exercises synchronisation on a signed-in device. Each test changes data on the back office, runs
 * a sync from the drawer or another screen, and then checks the app's SQLite file or the screen.
 * Drawer walks the menu to an entry of the synchronisation or detailed-synchronisation group. Line
 * and Row pull one widget line or one list row out of a screen dump. Query returns each value of a
 * query as a string.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using SQLite;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Synchronisation jobs: from the drawer, the sync information screen, in the background and with the back
    /// office down.
    /// </summary>
    public class SyncTests
    {
        [Fact]
        public void DiffSyncFromTheDrawer_BringsOnlyWhatTheBackOfficeAddedChangedAndDeleted()
        {
            using var d = new SignedInDevice();
            // An unchanged asset gone from the device stays gone: the differential sync does not bring it again.
            using (SQLiteConnection db = new SQLiteConnection(Path.Combine(d.Device.DataFolder, "cyveromobiledb.db3")))
                db.Execute("delete from BackOfficeAsset where Code = 'VEH-003'");
            // Back-office changes: a new asset with one body, a new part code, a deleted storage
            // location, and a renamed file on asset A1.
            d.BackOffice.PutItem("Assets", "{\"Id\":\"A9\",\"Code\":\"NEW-9\",\"Designation\":\"Hoist\",\"EntityType\":\"Asset\",\"Bodies\":[{\"Id\":\"A9-B1\",\"AssetId\":\"A9\",\"BodyId\":\"B1\"}]}");
            d.BackOffice.PutItem("Parts", "{\"Id\":\"P1\",\"Code\":\"BRG-6205X\"}");
            d.BackOffice.RemoveItem("StorageLocations", "SL2");
            d.BackOffice.PutItem("Assets", "{\"Id\":\"A1\",\"Files\":[{\"Id\":\"F1\",\"Name\":\"pump-manual-v2.txt\",\"DownloadUrl\":\"files/F1\"}]}");

            // Group 0, entry 1 is the differential sync.
            Drawer(d, 0, 1);

            Assert.Contains("NEW-9", Query(d, "select Code from BackOfficeAsset"));
            Assert.Contains("BRG-6205X", Query(d, "select Code from BackOfficePart"));
            Assert.DoesNotContain("SL2", Query(d, "select Id from BackOfficeStorageLocation"));
            Assert.DoesNotContain("VEH-003", Query(d, "select Code from BackOfficeAsset"));
            Assert.Equal("pump-manual-v2.txt", Query(d, "select Name from BackOfficeAssetFile where Id = 'F1'").Single());
            // MX syncs the stores in full, so those unchanged stay.
            d.Execute("tap homePartMovements");
            d.Execute("dialog pick 1");
            // MX resyncs the stores in full, so the unchanged south store is still listed in the
            // picker.
            Assert.Contains("[1] MAG-S | Magasin sud", d.Execute("tap movementStore"));
        }

        [Fact]
        public void PagedSync_TakesEveryPage_DiffSyncDeletesWhatTheServerDeleted_CompleteSyncWhatItNoLongerGives()
        {
            using var d = new SignedInDevice();
            // 102 work orders for the user: pages of 50 end after the 50th and the 100th.
            for (int i = 1; i <= 100; i++)
                d.BackOffice.PutItem("WorkOrders", "{\"Id\":\"WX" + i + "\",\"Code\":\"X" + i + "\",\"Title\":\"Batch\",\"RefState\":\"S1\",\"UsersInLines\":[{\"Id\":\"WX" + i + "-U1\",\"RefUser\":\"U1\"}]}");
            // Group 0, entry 0 is the complete sync. 2 existing work orders plus the 100 added
            // give 102, which spans three pages of 50.
            Drawer(d, 0, 0);
            Assert.Equal("102", Query(d, "select count(*) from WorkOrder").Single());

            // Three kinds of change: WX50 is deleted, WX51 loses its user, and WX100 gets a new
            // title.
            d.BackOffice.RemoveItem("WorkOrders", "WX50");
            d.BackOffice.PutItem("WorkOrders", "{\"Id\":\"WX51\",\"UsersInLines\":[]}");
            d.BackOffice.PutItem("WorkOrders", "{\"Id\":\"WX100\",\"Title\":\"Batch 100\"}");
            Drawer(d, 0, 1);
            // The differential sync drops only the deleted WX50. WX51, merely unassigned, stays.
            Assert.Equal(new[] { "WX51" }, Query(d, "select Id from WorkOrder where Id in ('WX50', 'WX51')"));
            Assert.Equal("Batch 100", Query(d, "select Title from WorkOrder where Id = 'WX100'").Single());

            Drawer(d, 0, 0);
            // The complete sync drops WX51 as well: 102 minus 2 gives 100.
            Assert.Equal("100", Query(d, "select count(*) from WorkOrder").Single());
            Assert.Empty(Query(d, "select Id from WorkOrder where Id = 'WX51'"));
        }

        [Fact]
        public void DetailedAssetSync_SyncsTheAssetsOnly()
        {
            using var d = new SignedInDevice();
            d.BackOffice.PutItem("Assets", "{\"Id\":\"A2\",\"Code\":\"MOT-2\"}");
            d.BackOffice.PutItem("Parts", "{\"Id\":\"P1\",\"Code\":\"BRG-6205X\"}");

            // Group 1, entry 4 syncs assets only, so the part code change is not pulled.
            Drawer(d, 1, 4);

            Assert.Contains("MOT-2", Query(d, "select Code from BackOfficeAsset"));
            Assert.DoesNotContain("BRG-6205X", Query(d, "select Code from BackOfficePart"));
        }

        [Fact]
        public void SyncInformation_ShowsTheLastResults_ALongPressRerunsAJob_AndLinksToTheLogs()
        {
            using var d = new SignedInDevice();
            d.Execute("menu home");
            string screen = d.Execute("pick menuList 2");
            // The rows at indexes 1 and 5 each end in "Done" after the sign-in's sync.
            Assert.Matches(@"\[1\] [^|\n]+\| \S+ \| Done", screen);
            Assert.Matches(@"\[5\] [^|\n]+\| \S+ \| Done", screen);

            d.BackOffice.PutItem("Assets", "{\"Id\":\"A2\",\"Code\":\"MOT-2\"}");
            // A long press on row 1 enqueues the asset job again, which pulls the new asset.
            Assert.Contains("AssetSyncWork enqueued from SyncInfoViewModel", d.Execute("longtap syncInfoList 1"));
            Assert.Contains("MOT-2", Query(d, "select Code from BackOfficeAsset"));

            Assert.Contains("-- LogsFragment", d.Execute("menu logs"));
        }

        [Fact]
        public void Scheduler_PausesAfter20SecondsInTheBackground_AndRestartsInFront()
        {
            using var d = new SignedInDevice();
            d.Execute("menu home");
            d.Execute("pick menuList 2");
            d.Execute("background");
            // The 10 seconds in the background do not add to the later 20 in front. Returning to
            // the foreground cancels the countdown.
            d.Execute("wait 10");
            d.Execute("foreground");
            Assert.DoesNotContain("Scheduler paused", d.Execute("wait 20"));

            d.Execute("background");
            // A full 20 seconds in the background pauses the scheduler. The newest entry is then
            // in row 0.
            d.Execute("wait 20");
            Assert.Contains(": Scheduler paused", Row(d.Screen, 0));
            Assert.Contains(": Scheduler restarted", Row(d.Execute("foreground"), 0));
        }

        [Fact]
        public void DiffSync_BecomesCompleteOnceADay_AfterTheResetTimeOfTheWorkOrderFilter()
        {
            using var d = new SignedInDevice();
            DateTime today = DateTime.UtcNow.Date;
            d.Execute("tap homeWorkOrders");
            d.Execute("tap wosAdvancedFilter");
            d.Execute("tap woFilterResetTime");
            // The reset time is 12:00 UTC today, typed in local time because the dialog takes
            // local time.
            d.Execute("dialog time " + today.AddHours(12).ToLocalTime().ToString("HH:mm"));
            d.Execute("tap woFilterValidate");
            d.Execute("back");
            // The planner takes the user off WO2 without deleting it: only a complete sync drops it.
            d.BackOffice.PutItem("WorkOrders", "{\"Id\":\"WO2\",\"UsersInLines\":[{\"Id\":\"WO2-U2\",\"RefUser\":\"U2\"}]}");
            Drawer(d, 0, 1);
            Assert.Single(Query(d, "select Id from WorkOrder where Id = 'WO2'"));

            // The next day, before and after the reset time (12:00 UTC).
            d.BackOffice.AdvanceClock(today.AddDays(1).AddHours(6) - DateTime.UtcNow);
            Drawer(d, 0, 1);
            Assert.Single(Query(d, "select Id from WorkOrder where Id = 'WO2'"));
            // 12 more hours make it 18:00 UTC, past the reset time, so this sync is complete and
            // drops the unassigned WO2.
            d.BackOffice.AdvanceClock(TimeSpan.FromHours(12));
            Drawer(d, 0, 1);
            Assert.Empty(Query(d, "select Id from WorkOrder where Id = 'WO2'"));
        }

        [Fact]
        public void WorkOrderStopwatch_GoesOnCountingWhileTheAppIsInTheBackground()
        {
            using var d = new SignedInDevice();
            d.Execute("tap homeWorkOrders");
            d.Execute("pick recyclerView 1");
            d.Execute("tap woSpentTime");
            d.Execute("background");
            // Over a second in the background, so a counter that kept running shows more than
            // zero.
            Thread.Sleep(1100);

            string screen = d.Execute("foreground");
            Assert.DoesNotContain("\"00h:00m:00s\"", Line(screen, "woSpentTime"));
            Assert.DoesNotContain("(gone)", Line(screen, "woStarted"));
        }

        [Fact]
        public void SyncWithTheBackOfficeDown_EndsInANetworkError_KeepsTheData_AndTheNextSyncCatchesUp()
        {
            using var d = new SignedInDevice();
            string[] assets = Query(d, "select Id from BackOfficeAsset order by Id");
            d.BackOffice.Stop();
            d.Execute("tap homeCreateWorkRequest");
            d.Execute("type wrInfoTitle Leak under pump");
            // With the back office stopped, sending the work request only shows a toast. The
            // request stays on the device to be sent later.
            Assert.Contains("toast: Pas de réseau", d.Execute("tap wrSend"));
            string error = Drawer(d, 0, 1);
            Assert.Contains("dialog AlertDialog \"Erreur\"", error);
            // The sync fails with an error dialog and no exception text, and the local assets are
            // unchanged.
            Assert.DoesNotContain("exception", error);
            Assert.Equal(assets, Query(d, "select Id from BackOfficeAsset order by Id"));

            d.BackOffice.Restart();
            d.Execute("dialog button positive");
            // After the restart, the next sync leaves 0 requests waiting and the request reaches
            // the back office's table on the device.
            Assert.Contains("\"0\"", Line(Drawer(d, 0, 1), "homeWorkRequestsToSync"));
            Assert.Contains("Leak under pump", Query(d, "select Title from BackOfficeWorkRequest"));
        }

        [Fact]
        public void SyncAfterTheBackOfficeEndedTheSession_OpensTheSignInOnce_SigningInAgainKeepsTheDataAndSyncs()
        {
            using var d = new SignedInDevice();
            d.BackOffice.EndSessions();

            // With every session ended on the back office, the sync opens the reconnection screen
            // once and leaves no busy job behind.
            string signIn = Drawer(d, 0, 1);
            Assert.Contains("-- UserConnectionFragment", signIn);
            Assert.Contains("userConnectionHeaderTitle TextView \"Reconnexion\"", signIn);
            Assert.DoesNotContain("still busy", signIn);
            Assert.Contains("\"Maint-2024\"", Line(d.Execute("type editPassword Maint-2024"), "editPassword"));
            Assert.Contains("-- HomeFragment", d.Execute("tap buttonConnection"));
            // Signing in again keeps the 2 work orders, and the following sync works again.
            Assert.Equal("2", Query(d, "select count(*) from WorkOrder").Single());

            d.BackOffice.PutItem("Assets", "{\"Id\":\"A2\",\"Code\":\"MOT-2\"}");
            Drawer(d, 0, 1);
            Assert.Contains("MOT-2", Query(d, "select Code from BackOfficeAsset"));
        }

        /// <summary>
        /// Opens the drawer and taps an entry of a group (0 synchronisation, 1 detailed synchronisation).
        /// </summary>
        private static string Drawer(SignedInDevice d, int group, int entry)
        {
            // When the drawer list is not on screen, it is opened from Home.
            if (!d.Screen.Contains("menuList "))
                d.Execute("menu home");
            // If the group's first child row is not shown, the group header is picked to expand
            // it. For example, Drawer(d, 1, 4) checks for "[2]   ", picks 1 if needed, and then
            // picks 6.
            if (!Regex.IsMatch(d.Screen, @"\[" + (group + 1) + @"\]   "))
                d.Execute("pick menuList " + group);
            return d.Execute("pick menuList " + (group + 1 + entry));
        }

        private static string Line(string screen, string id)
        {
            // First throws when no line starts with the id, so a missing widget fails the test.
            return screen.Split('\n').First(l => l.TrimStart().StartsWith(id + " "));
        }

        private static string Row(string screen, int row)
        {
            // Returns everything from the row marker onward. If the marker is absent, IndexOf
            // gives -1 and Substring throws.
            return screen.Substring(screen.IndexOf("[" + row + "] "));
        }

        private static string[] Query(SignedInDevice d, string sql)
        {
            using SQLiteConnection db = new SQLiteConnection(Path.Combine(d.Device.DataFolder, "cyveromobiledb.db3"));
            // Every value is read as a string, so counts come back as text such as "102".
            return db.QueryScalars<string>(sql).ToArray();
        }
    }
}
