using System;
using System.IO;
using BackOffice;
using Device;

namespace CyveRo.Mobile.Tests
{
    /// <summary>
    /// A back office started in-process on a free loopback port and a device with the app on a fresh data folder.
    /// The parameterless constructor configures the app with the MX QR code and signs in as amartin, as a user would,
    /// and leaves the app at Home. Dispose stops both.
    /// </summary>
    public sealed class SignedInDevice : IDisposable
    {
        /// <summary>
        /// Signs in as amartin through the MX QR code (see <see cref="SignInOnMX"/>).
        /// </summary>
        public SignedInDevice()
            : this(null)
        {
            SignInOnMX();
        }

        /// <summary>
        /// Signs in as amartin through the MX QR code; throws when Home is not shown at the end.
        /// </summary>
        public void SignInOnMX()
        {
            Scan("mx");
            Execute("dialog field 0 amartin");
            Execute("dialog field 1 Maint-2024");
            if (!Execute("dialog button positive").Contains("-- HomeFragment"))
            {
                Dispose();
                throw new InvalidOperationException("The app is not at Home after signing in:" + Environment.NewLine + Screen);
            }
            signedIn = true;
        }

        /// <summary>
        /// Installs the app as the OM edition and signs in as amartin of ACME through the OM QR code.
        /// </summary>
        public static SignedInDevice OnOM()
        {
            var d = new SignedInDevice("com.dimomaint.om");
            d.Scan("om");
            foreach (string touch in new[] { "dialog field 0 amartin", "dialog field 1 Maint-2024", "dialog field 2 ACME", "dialog button positive" })
                d.Execute(touch);
            d.signedIn = true;
            return d;
        }

        /// <summary>
        /// Once signed in, two of the app's connection checks may cross: one reads the back-office version while
        /// the other rewrites it, and the app shows its compatibility warning, which the user closes.
        /// </summary>
        private bool signedIn;

        /// <summary>
        /// Launches the app, installed under the package (null: the manifest's), at its first screen; nothing is
        /// configured.
        /// </summary>
        public SignedInDevice(string packageName)
        {
            BackOffice = BackOfficeServer.Start("http://127.0.0.1:0", BackOfficeServer.DefaultDataFolder);
            Device = new DeviceHost { PackageName = packageName };
            Screen = Device.Start(Path.Combine(Path.GetTempPath(), "cyvero-device-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>
        /// The running back office.
        /// </summary>
        public BackOfficeServer BackOffice { get; }

        /// <summary>
        /// The device the app runs on.
        /// </summary>
        public DeviceHost Device { get; }

        /// <summary>
        /// The screen after the last command.
        /// </summary>
        public string Screen { get; private set; }

        /// <summary>
        /// Runs a device command (see the README's command table) and gives the screen.
        /// </summary>
        public string Execute(string command)
        {
            Screen = Device.Execute(command);
            if (signedIn && Screen.Contains("dialog AlertDialog \"Vérifiez la version de l'application\""))
                Screen += Device.Execute("dialog button positive");
            return Screen;
        }

        /// <summary>
        /// Taps the QR code button and shows the back office's QR text of the flavour (mx, om, mm, mx-oidc) to the
        /// camera.
        /// </summary>
        public string Scan(string flavour)
        {
            Execute("tap buttonQRCode");
            return Execute("scan " + BackOffice.QrText(flavour));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Device.Dispose();
            BackOffice.Dispose();
        }
    }
}
