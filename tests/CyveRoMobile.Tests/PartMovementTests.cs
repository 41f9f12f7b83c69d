using System.Linq;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Part movements from Home on the device; the north store holds 24 bearings BRG-6205.
    /// </summary>
    public class PartMovementTests
    {
        /// <summary>
        /// Signed in as amartin to the OM back office, whose movements have a context, at a new output.
        /// </summary>
        private static SignedInDevice NewOutput()
        {
            var d = SignedInDevice.OnOM();
            d.Execute("tap homePartMovements");
            d.Execute("dialog pick 1");
            return d;
        }

        [Fact]
        public void PartOutputForAnAsset_TakesWhatTheStoreHoldsAndSaysHowMuch()
        {
            using var d = NewOutput();
            d.Execute("tap movementPart");
            d.Execute("pick searchItems 0");
            d.Execute("tap movementStore");
            d.Execute("pick searchItems 0");
            d.Execute("tap movementQuantity");
            d.Execute("dialog number 30");
            d.Execute("dialog button positive");
            d.Execute("tap movementAsset");
            d.Execute("type searchText PMP-001");
            Assert.Contains("movementCostCenter TextView \"SITE-N", d.Execute("pick searchItems 0"));

            string screen = d.Execute("tap movementSend");
            Assert.Contains("-- HomeFragment", screen);
            Assert.Contains("Roulement 6205 (Magasin nord) : 30 demandé(s), 24 mouvementé(s)", screen);

            // The next movement starts at the store last used, whose bodies narrow the part search.
            d.Execute("tap homePartMovements");
            Assert.Contains("movementStore TextView \"Magasin nord\"", d.Execute("dialog pick 1"));
            Assert.Contains("== PartSearchActivity", d.Execute("tap movementPart"));
        }

        [Fact]
        public void PartOutputForAWorkOrder_IsSentWithTheWorkOrder()
        {
            using var d = NewOutput();
            d.Execute("tap movementWorkOrder");
            Assert.Contains("movementWorkOrder TextView \"WO1\"", d.Execute("pick searchItems 0"));
            foreach (string touch in new[] { "tap movementPart", "pick searchItems 0", "tap movementStore", "pick searchItems 0", "tap movementAddQuantity" })
                d.Execute(touch);

            Assert.Contains("-- HomeFragment", d.Execute("tap movementSend"));
            Assert.Contains("\"RefWorkOrder\":\"WO1\"", d.BackOffice.Items("Movements").Single());
        }
    }
}
