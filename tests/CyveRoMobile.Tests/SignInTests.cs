/*
 * Covers QR configuration, sign-in, sign-out, resetting the local data, version checks, follow-up
 * steps after sign-in, and federated and ADFS sign-in, each on its own SignedInDevice. Most tests
 * start from an unconfigured app, scan a flavour's QR text and check both the screen and the app's
 * SQLite file. Run replays pipe-separated commands and returns the last screen. Text resolves a
 * translated label through the IoC container. Scalar reads one value from the local database.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using CyveRo.Mobile.Core.Interfaces;
using DMA.Common.Enums;
using MvvmCross;
using Plugin.LatestVersion;
using SQLite;
using Xunit;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// Configuring the app with the back office's QR code, signing in and out, on the device against the back office.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// Each row gives a flavour, the package to install the app under, and the commands that
        /// finish the sign-in. The mm row signs in through a user list. The null row scans an
        /// invalid code instead.
        /// </summary>
        [Theory]
        [InlineData("mx", null, "dialog field 0 amartin|dialog field 1 Maint-2024|dialog button positive")]
        [InlineData("om", "com.dimomaint.om", "dialog field 0 amartin|dialog field 1 Maint-2024|dialog field 2 ACME|dialog button positive")]
        [InlineData("mm", "com.dimomaint.mm", "pick spinnerUser 3|type editPassword Maint-2024|tap buttonConnection")]
        [InlineData(null, null, "")]
        public void ScanningTheQrCode_SignsInOrShowsTheErrorOfAnInvalidCode(string flavour, string package, string touches)
        {
            using SignedInDevice device = new SignedInDevice(package);

            // Scan taps the QR button itself. Only the raw scan of the invalid code needs the tap
            // first.
            if (flavour == null)
                device.Execute("tap buttonQRCode");
            // A well-formed payload whose URL list is empty, which the app must refuse.
            string screen = flavour == null ? device.Execute("scan {\"Code\":\"X\",\"ProductName\":\"MX\",\"Urls\":[]}") : device.Scan(flavour);
            // With an empty command list Run returns null, so the screen left by the scan is kept.
            screen = Run(device, touches) ?? screen;

            if (flavour == null)
            {
                Assert.Contains("\"" + Text(Label.InvalidOrExpireQRCode) + "\"", screen);
                Assert.Contains("-- BackOfficeFragment", screen);
                // An invalid code must leave no Config row behind.
                Assert.Equal(0, Scalar<int>(device, "select count(*) from Config"));
                return;
            }
            Assert.Contains("-- HomeFragment", screen);
            Assert.Contains("homeUserCode TextView \"A. M.\"", screen);
            // 4 priorities and 2 work orders show that the first sync ran after the sign-in.
            Assert.Equal(4, Scalar<int>(device, "select count(*) from WorkPriority"));
            Assert.Equal(2, Scalar<int>(device, "select count(*) from WorkOrder"));
        }

        [Fact]
        public void SigningInAsAnotherUser_RefusesAWrongPasswordWithTheServersMessageThenReplacesTheData()
        {
            using SignedInDevice device = new SignedInDevice();
            device.Execute("menu home");
            device.Execute("pick menuList 5");
            device.Execute("type editLogOn dleroy");
            device.Execute("type editPassword Maint-2024");

            // The wrong password's refusal shows the server's own message text in an alert.
            Assert.Contains("dialog AlertDialog \"Login or password incorrect.\"", device.Execute("tap buttonConnection"));
            device.Execute("dialog button positive");
            device.Execute("type editPassword Super-2024");

            string screen = device.Execute("tap buttonConnection");
            Assert.Contains("homeUserCode TextView \"D. L.\"", screen);
            // 3 work orders instead of 2: the previous user's data was replaced by the new user's.
            Assert.Equal(3, Scalar<int>(device, "select count(*) from WorkOrder"));
        }

        [Fact]
        public void SigningOut_EndsTheSessionOnTheBackOfficeAndShowsTheSignIn()
        {
            using SignedInDevice device = new SignedInDevice();
            // Read before signing out, because signing out clears it locally.
            string token = Scalar<string>(device, "select Token from Config");
            device.Execute("menu home");

            Assert.Contains("editLogOn EditText \"amartin\"", device.Execute("pick menuList 5"));
            Assert.Equal(string.Empty, Scalar<string>(device, "select Token from Config"));
            using HttpClient http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // The old token now gets 401, so the session also ended on the back office and not
            // just on the device.
            Assert.Equal(HttpStatusCode.Unauthorized, http.GetAsync(device.BackOffice.Url + "mx/api/time").Result.StatusCode);
        }

        [Fact]
        public void ResettingTheLocalDatabase_DropsTheSyncedWorkAndKeepsTheUserSignedIn()
        {
            using SignedInDevice device = new SignedInDevice();
            device.Execute("menu home");
            device.Execute("pick menuList 3");
            device.Execute("pick menuList 4");

            // Asks for confirmation first. The reset happens only on the positive button.
            Assert.Contains("\"Reset local SQLite DB ?\"", device.Execute("tap buttonResetSQLite"));
            Assert.Contains("-- HomeFragment", device.Execute("dialog button positive"));
            // Synced work orders are gone, yet the 4 priority rows remain and Home is shown, so
            // the user is still signed in.
            Assert.Equal(0, Scalar<int>(device, "select count(*) from WorkOrder"));
            Assert.Equal(4, Scalar<int>(device, "select count(*) from WorkPriority"));
        }

        [Theory]
        [InlineData("om", null, null, 0)]
        [InlineData("mx", "1.14.3.2.0", null, 0)]
        [InlineData("mx", "1.14.3.2.0", "99.0", 1)]
        public void ABackOfficeOfAnotherProductOrVersion_IsRefusedAndAnUpdateIsOfferedWhenTheStoreHasOne(string flavour, string version, string storeVersion, int storeOpened)
        {
            using SignedInDevice device = new SignedInDevice(null);
            // The store counter is static and shared across tests, so only the difference from
            // this baseline is checked.
            int opened = StoreVersionCheck.StoreOpenCount;
            // The store version is static too. The finally block resets it so later tests start
            // with no store version.
            StoreVersionCheck.StoreVersion = storeVersion;
            try
            {
                if (version != null)
                    device.BackOffice.SetVersion(flavour, version);
                string screen = device.Scan(flavour);

                Assert.Contains(version == null ? Text(Label.CompatibilityBOMobileApp) : Text(Label.CheckApkVersion), screen);
                Assert.Contains("-- BackOfficeFragment", device.Execute("dialog button positive"));
                Assert.Equal(opened + storeOpened, StoreVersionCheck.StoreOpenCount);
                // A refused back office must leave no Config row behind.
                Assert.Equal(0, Scalar<int>(device, "select count(*) from Config"));
            }
            finally
            {
                StoreVersionCheck.StoreVersion = null;
            }
        }

        /// <summary>
        /// The first row accepts terms through two picks. The second changes a temporary password.
        /// Either way, the sign-in is retried and ends at Home.
        /// </summary>
        [Theory]
        [InlineData("bsmith", "Maint-2024", "dialog pick 0|dialog pick 1")]
        [InlineData("cdurand", "Temp-0001", "type currentPassword Temp-0001|type newPassword Blue-Harbor-7391|type confirmNewPassword Blue-Harbor-7391|tap validatePassword")]
        public void TermsToAcceptOrAPasswordToChange_AreDoneThenTheSignInIsRetried(string login, string password, string touches)
        {
            using SignedInDevice device = new SignedInDevice(null);
            device.Scan("mx");
            device.Execute("dialog field 0 " + login);
            device.Execute("dialog field 1 " + password);
            device.Execute("dialog button positive");

            Assert.Contains("-- HomeFragment", Run(device, touches));
            if (login == "bsmith")
                Assert.Contains(Xamarin.Essentials.Browser.Opened, u => u.AbsolutePath.EndsWith(".pdf", StringComparison.Ordinal));
        }

        [Fact]
        public void FederatedSignIn_GoesThroughTheBrowsersOpenIdConnectPageBackToTheApp()
        {
            using SignedInDevice device = new SignedInDevice(null);
            // The app goes to the background while the browser opens the back office's authorize
            // page.
            Assert.Contains("== MainActivity (in background)", device.Scan("mx-oidc"));
            Assert.StartsWith(device.BackOffice.Url + "oidc/authorize?", Android.Host.AppHost.ExternalIntents.Last().DataString);
            // Android asks which activity should open the callback address. The next command
            // answers with OidcOtherCallbackActivity.
            Assert.Contains("Android asks which opens authdimomaintapp://auth", device.Execute("browser"));
            Assert.Contains("homeUserCode TextView \"A. M.\"", device.Execute("browser OidcOtherCallbackActivity"));

            device.Execute("menu home");
            device.Execute("pick menuList 5");
            // Signing out sends the browser to the end-session page.
            Assert.StartsWith(device.BackOffice.Url + "oidc/endsession?", Android.Host.AppHost.ExternalIntents.Last().DataString);
            // For federated sign-in the password field is hidden.
            Assert.Contains("editPassword EditText hint=\"" + Text(Label.FrontOffice_User_Password) + "\" (gone)", device.Execute("browser OidcOtherCallbackActivity"));
            device.Execute("tap buttonConnection");
            // The connection button goes through the browser again, and coming back lands at Home
            // with the 2 synced work orders.
            Assert.Contains("-- HomeFragment", device.Execute("browser OidcOtherCallbackActivity"));
            Assert.Equal(2, Scalar<int>(device, "select count(*) from WorkOrder"));
        }

        [Fact]
        public void AdfsSignIn_ShowsWhyMsalCannotReachTheAdfsServerAndChangesNothing()
        {
            using SignedInDevice device = new SignedInDevice(null);
            // Builds an ADFS code from the OIDC one by renaming the provider and the scope key and
            // pointing the authority at an https loopback address.
            string adfs = device.BackOffice.QrText("mx-oidc").Replace("\"oidc\"", "\"adfs\"").Replace("\"Scope\"", "\"ResourceAppId\"")
                .Replace(device.BackOffice.Url + "oidc", "https://127.0.0.1/adfs/");
            device.Execute("tap buttonQRCode");

            // The error dialog carries the ADFS failure text, and no Config row is written.
            Assert.Contains("dialog AlertDialog \"" + Text(Label.Error) + "\" \"Adfs failed: ", device.Execute("scan " + adfs));
            Assert.Equal(0, Scalar<int>(device, "select count(*) from Config"));
        }

        private static string Run(SignedInDevice device, string touches)
        {
            string screen = null;
            // RemoveEmptyEntries turns an empty string into no commands at all, which is why Run
            // can return null.
            foreach (string touch in touches.Split('|', StringSplitOptions.RemoveEmptyEntries))
                screen = device.Execute(touch);
            return screen;
        }

        private static string Text(Label label)
        {
            return Mvx.IoCProvider.Resolve<ITranslationsService>().GetLabel(label);
        }

        private static T Scalar<T>(SignedInDevice device, string query)
        {
            using SQLiteConnection db = new SQLiteConnection(Path.Combine(device.Device.DataFolder, "cyveromobiledb.db3"));
            return db.ExecuteScalar<T>(query);
        }
    }
}
