/*
 * Drives a simulated, signed-in device through the work-order screens by sending text commands to
 * Execute and reading back the rendered screen text. Rows and Line parse that text: Rows keeps the
 * bracketed row lines right under a list's header line, and Line returns the first line that
 * starts with a given id. Open and OpenOT1001 reach the list or OT1001's screen by locating
 * OT1001's row index in the list. Some tests seed the back office with PutItem before syncing or
 * signing in, and each device is disposed through using.
 */
using System.IO;
using System.Linq;
using System.Threading;
using SQLite;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Work orders the back office assigns to amartin (OT1001 with a part, technicians, job tasks, a file and a meter;
    /// OT1002), from Home on the device.
    /// </summary>
    public class WorkOrderTests
    {
        /// <summary>
        /// The rows the screen shows under the list.
        /// </summary>
        private static string Rows(string screen, string list)
        {
            // The header line whose trimmed text starts with the list id plus a space is found,
            // then skipped itself; the space stops one id from matching a longer id that starts
            // with it.
            var lines = screen.Split('\n').SkipWhile(l => !l.TrimStart().StartsWith(list + " ")).Skip(1);
            // Only the unbroken run of lines starting with "[" is kept, so the first non-row line
            // ends the list; if the header is absent the result is the empty string.
            return string.Join("\n", lines.TakeWhile(l => l.TrimStart().StartsWith("[")));
        }

        private static string Line(string screen, string id)
        {
            // Yields the empty string rather than null when no line matches, so Contains fails and
            // DoesNotContain passes on a missing widget.
            return screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(id + " ")) ?? string.Empty;
        }

        /// <summary>
        /// Signed in at the work-order list, or at OT1001's screen.
        /// </summary>
        private static SignedInDevice Open(bool workOrder)
        {
            var device = new SignedInDevice();
            device.Execute("tap homeWorkOrders");
            // OpenOT1001 reads device.Screen, so the list screen must be the current one when it
            // is called.
            if (workOrder)
                OpenOT1001(device);
            return device;
        }

        private static string OpenOT1001(SignedInDevice device)
        {
            // The pick command takes the zero-based row index and returns the screen that opens.
            return device.Execute("pick recyclerView " + RowOfOT1001(device.Screen));
        }

        private static int RowOfOT1001(string screen)
        {
            // FindIndex gives -1 when OT1001 is not listed, and that value is passed to pick
            // unchanged.
            return Rows(screen, "recyclerView").Split('\n').ToList().FindIndex(r => r.Contains("OT1001"));
        }

        [Fact]
        public void ListFiltersAndSearchesByTextAndQrCode()
        {
            using var d = Open(false);
            // Tapping the with-file filter once hides OT1002; the second tap of the same button
            // brings it back, so the filter toggles.
            Assert.DoesNotContain("OT1002", Rows(d.Execute("tap wosWithFile"), "recyclerView"));
            Assert.Contains("OT1002", Rows(d.Execute("tap wosWithFile"), "recyclerView"));
            d.Execute("tap wosSearchText");
            // The text "compres" leaves OT1001 out, and typing an empty value on the next line
            // restores it.
            Assert.DoesNotContain("OT1001", Rows(d.Execute("type searchWos compres"), "recyclerView"));
            Assert.Contains("OT1001", Rows(d.Execute("type searchWos "), "recyclerView"));
            d.Execute("tap wosSearchQRCode");
            // Scanning the code OT1001 narrows the list so that OT1002 is no longer shown.
            Assert.DoesNotContain("OT1002", Rows(d.Execute("scan OT1001"), "recyclerView"));
        }

        [Fact]
        public void AdvancedFilterResyncsOnlyTheWorkOrdersOfItsWindow()
        {
            using var d = Open(false);
            d.Execute("tap wosAdvancedFilter");
            d.Execute("tap woFilterLower");
            d.Execute("tap woFilterLowerAdd");
            d.Execute("tap woFilterValidate");
            // Waits 1.5 s so the resync started by validating the filter can finish before the
            // screen is read.
            Thread.Sleep(1500);
            Assert.Contains("Advanced filter", Line(d.Execute("screen"), "wosAdvancedFilterOn"));
            // No work order falls in the chosen window, so the list has no rows at all.
            Assert.Equal(string.Empty, Rows(d.Screen, "recyclerView"));
        }

        [Fact]
        public void CarriedOutReportIsQueuedAndSentFromTheList()
        {
            using var d = Open(true);
            // The sign command reads strokes from this file; here one stroke passes through three
            // x,y points.
            string strokes = Path.Combine(d.Device.DataFolder, "sign.txt");
            File.WriteAllText(strokes, "1,1 20,20 40,1\n");
            d.Execute("tap woPartPlus");
            d.Execute("tap woTechnicianPlus");
            d.Execute("tap woPartsAdd");
            d.Execute("pick searchItems 3");
            d.Execute("tap woTechniciansAdd");
            // Picking search row 3 after adding a technician puts that technician at row [2] of
            // the technician list.
            Assert.Contains("[2] Smith Bob", Rows(d.Execute("pick searchItems 3"), "recycler_view"));
            d.Execute("pick woJobTasks 1");
            d.Execute("pick taskEditResponse 2");
            Assert.Contains("Non conforme", Rows(d.Execute("tap taskEditValid"), "woJobTasks"));
            d.Execute("tap woMeterNewValue");
            d.Execute("dialog number 1600");
            d.Execute("dialog button positive");
            Assert.Contains("<download_arrows>", Rows(d.Execute("tap woFileDownload"), "woFiles"));
            d.Execute("tap woTakeSignature");
            d.Execute("sign " + strokes);
            d.Execute("tap signingOKButton");
            d.Execute("type woReportText Bearing replaced");
            d.Execute("back");
            OpenOT1001(d);
            // Back on the list, the to-sync counter shows "1", the single queued report.
            Assert.Contains("\"1\"", Line(d.Execute("back"), "wosToSyncCount"));
            // After syncing, the counter line has no quoted value, so nothing remains queued.
            Assert.DoesNotContain("\"", Line(d.Execute("tap wosSync"), "wosToSyncCount"));
            Assert.DoesNotContain("anthra_sync", Rows(d.Screen, "recyclerView"));
            string[] parts = Rows(OpenOT1001(d), "part_recycler_view").Split('\n');
            // The first part row now has due 2.00 and real 1.00 after the plus tap.
            Assert.EndsWith("| 2.00 | 1.00 | [ ] Réalisé", parts[0]);
            Assert.EndsWith("SEAL-35 - Garniture mécanique 35 mm | 0.00 | 1.00 | [ ] Réalisé", parts.Single(r => r.Contains("SEAL-35")));
            Assert.EndsWith("Smith Bob | 1.00", Rows(d.Screen, "recycler_view"));
            // Only the meter row with the entered 1600 remains; the next line checks that there is
            // no second row.
            Assert.StartsWith("[0] Running hours | 1600 |", Rows(d.Screen, "woMeters").Trim());
            Assert.DoesNotContain("[1]", Rows(d.Screen, "woMeters"));
        }

        [Fact]
        public void ReportTheServerRefusesStaysOnTheItemInError()
        {
            using var d = Open(true);
            d.Execute("pick woReportState 1");
            d.Execute("type woReportText Bearing replaced");
            d.Execute("back");
            // Seeds the back office with WO1 carrying an authorized state and an added task before
            // the report is synced.
            d.BackOffice.PutItem("WorkOrders", "{\"Id\": \"WO1\", \"AuthorizedStates\": [{\"Id\": \"WO1-S1\", \"RefState\": \"S1\", \"RefWO\": \"WO1\"}], \"Tasks\": [{\"Id\": \"WO1-K1\", \"RefWO\": \"WO1\", \"Code\": \"CHK\", \"Order\": 1}]}");
            // OT1001's row carries the shield marker after the sync, the sign of a report in
            // error.
            Assert.Contains("anthra_shield", Rows(d.Execute("tap wosSync"), "recyclerView").Split('\n').Single(r => r.Contains("OT1001")));
            // The open report takes the task that the back office added to its work order.
            using (SQLiteConnection db = new SQLiteConnection(Path.Combine(d.Device.DataFolder, "cyveromobiledb.db3")))
                Assert.Contains("WO1-K1", db.QueryScalars<string>("select Id from WRTask"));
            Assert.Contains("OT1001", Rows(d.Execute("tap wosInError"), "recyclerView"));
        }

        [Fact]
        public void MinusStopsAPartAtZero_AndACounterTaskKeepsItsReading()
        {
            // Built with null and signed in only after the back office is seeded, so the device
            // signs in with the seeded WO1.
            using var d = new SignedInDevice(null);
            d.BackOffice.PutItem("WorkOrders", "{\"Id\": \"WO1\", \"Parts\": [{\"Id\": \"WO1-P1\", \"RefWO\": \"WO1\", \"PartId\": \"P1\", \"Code\": \"BRG-6205\", \"StoreId\": \"ST1\", \"UnitId\": \"UN-PC\", \"DueQuantity\": 2, \"RealQuantity\": 0.5}], "
                + "\"JobTasks\": [{\"Id\": \"WO1-J2\", \"Code\": \"GAM-CNT\", \"RefWO\": \"WO1\", \"Files\": [], \"Tasks\": [{\"Id\": \"WO1-J2-1\", \"JobId\": \"WO1-J2\", \"Title\": \"Count\", \"Position\": 1, \"DisplayablePosition\": \"1\", \"TaskType\": \"Counter\", \"MeasureValue\": 42}]}]}");
            d.SignInOnMX();
            d.Execute("tap homeWorkOrders");
            OpenOT1001(d);
            // The real quantity 0.5 minus one would be -0.5; the row shows 0.00 because minus
            // stops at zero.
            Assert.EndsWith("| 2.00 | 0.00 | [ ] Réalisé", Rows(d.Execute("tap woPartMinus"), "part_recycler_view").Split('\n')[0]);
            Assert.Contains("42", Line(d.Execute("pick woJobTasks 1"), "taskEditMeasure"));
            d.Execute("tap taskEditValid");
            // The counter task still shows its reading 42 after validating and reopening.
            Assert.Contains("42", Line(d.Execute("pick woJobTasks 1"), "taskEditMeasure"));
        }

        [Fact]
        public void SwipedLocalReportIsDeletedOnceConfirmed()
        {
            using var d = Open(true);
            d.Execute("type woReportText Bearing replaced");
            // Swipes the row at OT1001's index on the list screen that back returns.
            d.Execute("swipe recyclerView " + RowOfOT1001(d.Execute("back")));
            // Confirming removes the local report, so the counter has no quoted value and the sync
            // marker is gone.
            Assert.DoesNotContain("\"", Line(d.Execute("dialog button positive"), "wosToSyncCount"));
            Assert.DoesNotContain("anthra_sync", Rows(d.Screen, "recyclerView"));
        }

        [Fact]
        public void QuickActionAcceptsAndSends()
        {
            using var d = Open(true);
            d.Execute("type woReportText Bearing replaced");
            d.Execute("tap woSend");
            // Picking the second dialog option accepts the work order; its row then reads "En
            // cours" and has no sync marker, so the report went out.
            string row = Rows(d.Execute("dialog pick 1"), "recyclerView").Split('\n').Single(r => r.Contains("OT1001"));
            Assert.Contains("| En cours |", row);
            Assert.DoesNotContain("anthra_sync", row);
        }

        [Fact]
        public void StopwatchCountsTheTimeSpent()
        {
            using var d = Open(true);
            // The first tap starts the stopwatch; the 1.2 s sleep lets more than a second pass
            // before the second tap stops it.
            Assert.Contains("\"Running\"", Line(d.Execute("tap woSpentTime"), "woStarted"));
            Thread.Sleep(1200);
            d.Execute("tap woSpentTime");
            // Once stopped, the started indicator is hidden, the spent time is no longer zero and
            // sending is enabled.
            Assert.Contains("(gone)", Line(d.Screen, "woStarted"));
            Assert.DoesNotContain("00h:00m:00s", Line(d.Screen, "woSpentTime"));
            Assert.DoesNotContain("(disabled)", Line(d.Screen, "woSend"));
        }
    }
}
