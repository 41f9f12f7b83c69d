/*
 * Drives a signed-in device through the inventory screens. The diff sync lists the back office's
 * inventory; a local count marks it with the sync icon; deleting the count with a swipe removes
 * the mark but keeps the inventory; and once the back office drops the inventory, the next diff
 * sync empties the list. The second test filters parts by a scan, counts one part twice, sets the
 * state and sends the count, which returns to the list showing the counted state.
 */
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// The back office's inventory INV-2024-06 of the north store (BRG-6205, FLT-AIR, SEAL-35), from Home on the device.
    /// </summary>
    public class InventoryTests
    {
        [Fact]
        public void Inventories_SyncDeleteALocalCountAndLeaveWithTheDiffSyncWhenTheServerDropsThem()
        {
            using var d = new SignedInDevice();
            d.Execute("tap homeInventories");
            Assert.Contains("[0] INV-2024-06", d.Execute("tap inventoriesDiffSync"));
            d.Execute("pick recyclerView 0");
            d.Execute("pick inventoryParts 0");
            d.Execute("dialog number -3");
            // A negative count leaves the dialog without its confirm button, so -3 cannot be
            // saved.
            Assert.Contains("the dialog has no button 'positive'", d.Execute("dialog button positive"));
            d.Execute("dialog number 5");
            d.Execute("dialog button positive");
            // Back on the list, the sync icon marks the inventory as holding an unsent local
            // count.
            Assert.Contains("| <anthra_sync>", d.Execute("back"));

            // The swipe asks for confirmation; once it is given, the local count is deleted but
            // the back office's inventory stays listed without the icon.
            d.Execute("swipe recyclerView 0");
            string screen = d.Execute("dialog button positive");
            Assert.Contains("[0] INV-2024-06", screen);
            Assert.DoesNotContain("anthra_sync", screen);
            // INV1 is the back office's id for INV-2024-06; after its removal the diff sync leaves
            // no row.
            d.BackOffice.RemoveItem("Inventories", "INV1");
            Assert.DoesNotContain("[0]", d.Execute("tap inventoriesDiffSync"));
        }

        [Fact]
        public void CountingAnInventory_SendsTheScannedPartsCountAndState()
        {
            using var d = new SignedInDevice();
            d.Execute("tap homeInventories");
            d.Execute("tap inventoriesDiffSync");
            d.Execute("pick recyclerView 0");
            // Indicator 1 is the parts list; a scan filters it down to the scanned part.
            d.Execute("pick indicator 1");
            d.Execute("tap inventoryPartsFlash");
            string screen = d.Execute("scan SEAL-35");
            Assert.Contains("[0] SEAL-35", screen);
            Assert.DoesNotContain("BRG-6205", screen);
            d.Execute("pick inventoryParts 0");
            d.Execute("dialog number 2");
            d.Execute("dialog button positive");
            // Indicator 2 lists the counted parts with their location and quantity.
            Assert.Contains("[0] SEAL-35 - Garniture mécanique 35 mm | Aisle 1 - shelf B | 2", d.Execute("pick indicator 2"));
            d.Execute("pick inventoryParts 0");
            d.Execute("dialog number 3");
            // A second count replaces the first: the row shows 3, not 2 + 3 = 5.
            Assert.Contains("[0] SEAL-35 - Garniture mécanique 35 mm | Aisle 1 - shelf B | 3", d.Execute("dialog button positive"));
            d.Execute("pick inventoryInfoState 1");

            // Sending returns to the back-office list, with the inventory marked as counted and no
            // sync icon left.
            screen = d.Execute("tap inventorySend");
            Assert.Contains("-- BackOfficeInventoriesFragment", screen);
            Assert.Contains("[0] INV-2024-06 | Inventaire magasin nord | Compté", screen);
            Assert.DoesNotContain("anthra_sync", screen);
        }
    }
}
