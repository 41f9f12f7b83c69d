using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Part movements from Home on the device; the north store holds 24 bearings BRG-6205.
    /// </summary>
    public class PartMovementTests
    {
        [Fact]
        public void PartOutputForAnAsset_TakesWhatTheStoreHoldsAndSaysHowMuch()
        {
            using var d = new SignedInDevice("com.dimomaint.om");
            d.Scan("om");
            foreach (string touch in new[] { "dialog field 0 amartin", "dialog field 1 Maint-2024", "dialog field 2 ACME", "dialog button positive" })
                d.Execute(touch);
            d.Execute("tap homePartMovements");
            d.Execute("dialog pick 1");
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
        }
    }
}
