using System.IO;
using System.Linq;
using System.Threading;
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
            var lines = screen.Split('\n').SkipWhile(l => !l.TrimStart().StartsWith(list + " ")).Skip(1);
            return string.Join("\n", lines.TakeWhile(l => l.TrimStart().StartsWith("[")));
        }

        private static string Line(string screen, string id)
        {
            return screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(id + " ")) ?? string.Empty;
        }

        /// <summary>
        /// Signed in at the work-order list, or at OT1001's screen.
        /// </summary>
        private static SignedInDevice Open(bool workOrder)
        {
            var device = new SignedInDevice();
            device.Execute("tap homeWorkOrders");
            if (workOrder)
                device.Execute("pick recyclerView " + (Rows(device.Screen, "recyclerView").Split('\n').ToList().FindIndex(r => r.Contains("OT1001"))));
            return device;
        }

        [Fact]
        public void ListFiltersAndSearchesByTextAndQrCode()
        {
            using var d = Open(false);
            Assert.DoesNotContain("OT1002", Rows(d.Execute("tap wosWithFile"), "recyclerView"));
            Assert.Contains("OT1002", Rows(d.Execute("tap wosWithFile"), "recyclerView"));
            d.Execute("tap wosSearchText");
            Assert.DoesNotContain("OT1001", Rows(d.Execute("type searchWos compres"), "recyclerView"));
            Assert.Contains("OT1001", Rows(d.Execute("type searchWos "), "recyclerView"));
            d.Execute("tap wosSearchQRCode");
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
            Thread.Sleep(1500);
            Assert.Contains("Advanced filter", Line(d.Execute("screen"), "wosAdvancedFilterOn"));
            Assert.Equal(string.Empty, Rows(d.Screen, "recyclerView"));
        }

        [Fact]
        public void CarriedOutReportIsQueuedAndSentFromTheList()
        {
            using var d = Open(true);
            string strokes = Path.Combine(d.Device.DataFolder, "sign.txt");
            File.WriteAllText(strokes, "1,1 20,20 40,1\n");
            d.Execute("tap woPartPlus");
            d.Execute("tap woTechnicianPlus");
            d.Execute("pick woJobTasks 1");
            d.Execute("pick taskEditResponse 2");
            Assert.Contains("Non conforme", Rows(d.Execute("tap taskEditValid"), "woJobTasks"));
            d.Execute("tap woMeterNewValue");
            d.Execute("dialog number 1600");
            d.Execute("dialog button positive");
            Assert.Contains("Downloaded", Rows(d.Execute("tap woFileDownload"), "woFiles"));
            d.Execute("tap woTakeSignature");
            d.Execute("sign " + strokes);
            d.Execute("tap signingOKButton");
            d.Execute("type woReportText Bearing replaced");
            Assert.Contains("\"1\"", Line(d.Execute("back"), "wosToSyncCount"));
            Assert.DoesNotContain("\"", Line(d.Execute("tap wosSync"), "wosToSyncCount"));
            Assert.DoesNotContain("anthra_sync", Rows(d.Screen, "recyclerView"));
        }

        [Fact]
        public void StopwatchCountsTheTimeSpent()
        {
            using var d = Open(true);
            Assert.Contains("\"Running\"", Line(d.Execute("tap woSpentTime"), "woStarted"));
            Thread.Sleep(1200);
            d.Execute("tap woSpentTime");
            Assert.Contains("(gone)", Line(d.Screen, "woStarted"));
            Assert.DoesNotContain("00h:00m:00s", Line(d.Screen, "woSpentTime"));
            Assert.DoesNotContain("(disabled)", Line(d.Screen, "woSend"));
        }
    }
}
