// Stand-in for Android.Accounts.AccountManager; the app imports the Android.Accounts namespace without using anything from it, and a
// namespace needs a type to exist.
namespace Android.Accounts
{
    /// <summary>
    /// Stands for the device's accounts.
    /// </summary>
    public class AccountManager : Java.Lang.Object
    {
    }
}
