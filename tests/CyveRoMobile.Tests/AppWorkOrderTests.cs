using System.IO;
using System.Linq;
using SQLite;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Work orders created on the device (from Home), on the device against the back office.
    /// </summary>
    public class AppWorkOrderTests
    {
        /// <summary>
        /// On OM, whose new work order takes the unit's one cost centre as its default, and a component's asset.
        /// </summary>
        [Fact]
        public void ANewWorkOrder_IsRefusedWithoutItsRequiredTitle_AndKeptAsADraftWithWhatTheUserChose()
        {
            using SignedInDevice device = SignedInDevice.OnOM();
            Do(device, "tap homeCreateWorkOrder");
            Do(device, "tap appWoActions");
            Assert.Contains("toast: Enregistré comme brouillon.", Do(device, "dialog pick 0"));

            Do(device, "type appWoInfoTitle Pump P-12 leaks");
            // Choosing the component first fills its asset in.
            Assert.Contains("[1] PMP-001-MOT |", Do(device, "tap appWoInfoComponentSearch"));
            Do(device, "pick searchItems 1");
            // Choosing the same asset again keeps the component.
            string assets = Do(device, "tap appWoInfoAssetSearch");
            Do(device, "pick searchItems " + assets.Split('\n').First(l => l.Contains("] PMP-001 |")).Split('[', ']')[1]);
            Do(device, "pick appWoInfoType 1");
            Do(device, "pick appWoInfoPriority 1");
            Do(device, "type appWoInfoComment The seal drips");
            Assert.Contains("homeNewWorkOrders TextView \"1\"", Do(device, "back"));

            using SQLiteConnection db = new SQLiteConnection(Path.Combine(device.Device.DataFolder, "cyveromobiledb.db3"));
            Assert.Equal("Pump P-12 leaks|SITE-N|PMP-001|PMP-001-MOT|A2|WT1|P1|The seal drips|1", db.ExecuteScalar<string>(
                "select Title || '|' || DefaultCostCenter || '|' || AssetCode || '|' || ComponentCode || '|' || ComponentId || '|' || RefType || '|' || RefPriority || '|' || Comment || '|' || SyncWanted from AppWorkOrder"));
        }

        [Fact]
        public void ADraftReopenedFromTheList_IsSentAndTheBackOfficesCodeKept_AndADeletedOneIsGone()
        {
            using SignedInDevice device = new SignedInDevice();
            Do(device, "tap homeCreateWorkOrder");
            Do(device, "type appWoInfoTitle To delete");
            Do(device, "back");
            Do(device, "tap homeWorkOrders");
            Do(device, "swipe recyclerView 0");
            Assert.DoesNotContain("To delete", Do(device, "dialog button positive"));

            Do(device, "back");
            Do(device, "tap homeCreateWorkOrder");
            Do(device, "type appWoInfoTitle Pump P-12 leaks");
            Do(device, "back");
            Do(device, "tap homeWorkOrders");
            Assert.Contains("appWoInfoTitle EditText \"Pump P-12 leaks\"", Do(device, "pick recyclerView 0"));
            Do(device, "tap appWoActions");

            // The send runs in the background: the device may be idle before the back office answers.
            string screen = Do(device, "dialog pick 0");
            for (int i = 0; i < 20 && !screen.Contains("toast: "); i++)
                screen += Do(device, "screen");
            Assert.Contains("toast: Bon de travail OT5001 envoyé : Pump P-12 leaks", screen);
            using SQLiteConnection db = new SQLiteConnection(Path.Combine(device.Device.DataFolder, "cyveromobiledb.db3"));
            Assert.Equal(1, db.ExecuteScalar<int>("select count(*) from GMLog where Message = 'Bon de travail OT5001 envoyé : Pump P-12 leaks'"));
            Assert.Equal(0, db.ExecuteScalar<int>("select count(*) from AppWorkOrder"));
        }

        /// <summary>
        /// Runs the touch; when two of the app's connection checks cross, one reads the back-office version while
        /// the other rewrites it and the app shows its compatibility warning, which the user closes.
        /// </summary>
        private static string Do(SignedInDevice device, string command)
        {
            string screen = device.Execute(command);
            return screen.Contains("dialog AlertDialog \"Vérifiez la version de l'application\"") ? screen + device.Execute("dialog button positive") : screen;
        }
    }
}
