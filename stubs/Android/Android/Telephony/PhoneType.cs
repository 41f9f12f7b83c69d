// Stand-in for Android.Telephony.PhoneType.
namespace Android.Telephony
{
    /// <summary>
    /// Kind of phone radio.
    /// </summary>
    public enum PhoneType
    {
        /// <summary>No phone.</summary>
        None = 0,

        /// <summary>GSM.</summary>
        Gsm = 1,

        /// <summary>CDMA.</summary>
        Cdma = 2,

        /// <summary>SIP.</summary>
        Sip = 3
    }
}
