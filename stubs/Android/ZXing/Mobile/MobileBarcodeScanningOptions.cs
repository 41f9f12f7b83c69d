// Stand-in for ZXing.Mobile.MobileBarcodeScanningOptions.
namespace ZXing.Mobile
{
    /// <summary>
    /// How to scan.
    /// </summary>
    public class MobileBarcodeScanningOptions
    {
        /// <summary>
        /// New default options.
        /// </summary>
        public static MobileBarcodeScanningOptions Default
        {
            get
            {
                return new MobileBarcodeScanningOptions();
            }
        }

        /// <summary>
        /// Whether the camera view follows the device's rotation.
        /// </summary>
        public bool? AutoRotate { get; set; }

        /// <summary>
        /// Whether the platform's own scanner is used.
        /// </summary>
        public bool UseNativeScanning { get; set; }
    }
}
