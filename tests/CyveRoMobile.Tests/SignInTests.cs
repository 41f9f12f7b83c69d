using System.IO;
using SQLite;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Configuring the app with the back office's QR code and signing in, on the device against the back office.
    /// </summary>
    public class SignInTests
    {
        [Theory]
        [InlineData("mx", null, "dialog field 0 amartin|dialog field 1 Maint-2024|dialog button positive")]
        [InlineData("om", "com.dimomaint.om", "dialog field 0 amartin|dialog field 1 Maint-2024|dialog field 2 ACME|dialog button positive")]
        [InlineData("mm", "com.dimomaint.mm", "pick spinnerUser 3|type editPassword Maint-2024|tap buttonConnection")]
        [InlineData(null, null, "")]
        public void ScanningTheQrCode_SignsInOrShowsTheErrorOfAnInvalidCode(string flavour, string package, string touches)
        {
            using SignedInDevice device = new SignedInDevice(package);

            if (flavour == null)
                device.Execute("tap buttonQRCode");
            string screen = flavour == null ? device.Execute("scan {\"Code\":\"X\",\"ProductName\":\"MX\",\"Urls\":[]}") : device.Scan(flavour);
            foreach (string touch in touches.Split('|', System.StringSplitOptions.RemoveEmptyEntries))
                screen = device.Execute(touch);

            if (flavour == null)
            {
                Assert.Contains("\"The QR code is invalid or has expired.\"", screen);
                Assert.Contains("-- BackOfficeFragment", screen);
                Assert.Equal(0, Count(device, "Config"));
                return;
            }
            Assert.Contains("-- HomeFragment", screen);
            Assert.Contains("homeUserCode TextView \"A. M.\"", screen);
            Assert.Equal(4, Count(device, "WorkPriority"));
            Assert.Equal(2, Count(device, "WorkOrder"));
        }

        [Fact]
        public void SigningInAgain_RefusesAWrongPasswordWithTheServersMessageAndSignsInWithTheRightOne()
        {
            using SignedInDevice device = new SignedInDevice();
            device.Execute("menu home");
            Assert.Contains("-- UserConnectionFragment", device.Execute("pick menuList 5"));
            device.Execute("type editPassword Maint-2023");

            Assert.Contains("dialog AlertDialog \"Login or password incorrect.\"", device.Execute("tap buttonConnection"));
            device.Execute("dialog button positive");
            device.Execute("type editPassword Maint-2024");

            Assert.Contains("-- HomeFragment", device.Execute("tap buttonConnection"));
            Assert.Equal(2, Count(device, "WorkOrder"));
        }

        private static int Count(SignedInDevice device, string table)
        {
            using SQLiteConnection db = new SQLiteConnection(Path.Combine(device.Device.DataFolder, "cyveromobiledb.db3"));
            return db.ExecuteScalar<int>("select count(*) from \"" + table + "\"");
        }
    }
}
