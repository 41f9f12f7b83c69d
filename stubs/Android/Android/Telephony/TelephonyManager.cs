// Stand-in for Android.Telephony.TelephonyManager: the device's phone (a GSM phone unless a test says otherwise).
namespace Android.Telephony
{
    /// <summary>
    /// The device's telephony.
    /// </summary>
    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>
        /// Kind of phone of the device.
        /// </summary>
        public static PhoneType DevicePhoneType { get; set; } = PhoneType.Gsm;

        /// <summary>
        /// Kind of phone of the device.
        /// </summary>
        public virtual PhoneType PhoneType
        {
            get
            {
                return DevicePhoneType;
            }
        }
    }
}
