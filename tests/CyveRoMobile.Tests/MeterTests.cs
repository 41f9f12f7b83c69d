using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Meter and measure readings from Home on the device; the back office last read 1520 h on PMP-001's ascending
    /// running-hours meter.
    /// </summary>
    public class MeterTests
    {
        [Fact]
        public void Readings_TheBackOfficeRefusesAReadingBelowTheLastAndKeepsTheOthers()
        {
            using var d = new SignedInDevice();
            d.Execute("tap homeMeters");
            d.Execute("tap metersAsset");
            d.Execute("type searchText PMP-001");
            d.Execute("pick searchItems 0");
            foreach (string touch in new[] { "pick metersReadables 0", "dialog number 1500", "dialog button positive", "pick metersReadables 1", "dialog number 61.5", "dialog button positive" })
                d.Execute(touch);

            string screen = d.Execute("tap metersSend");
            Assert.Contains("toast: Running hours : 1500.0 est inférieur au dernier relevé (1520).", screen);
            Assert.Contains("| Running hours | 1500  Heures", screen);
            Assert.Contains("| Bearing temperature\n", screen.Replace("\r", string.Empty));
        }
    }
}
