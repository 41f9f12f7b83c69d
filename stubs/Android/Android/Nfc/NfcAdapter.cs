// Stand-in for Android.Nfc.NfcAdapter; the app imports the Android.Nfc namespace without using anything from it, and a
// namespace needs a type to exist.
namespace Android.Nfc
{
    /// <summary>
    /// Stands for the device's NFC reader.
    /// </summary>
    public class NfcAdapter : Java.Lang.Object
    {
    }
}
