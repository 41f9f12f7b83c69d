// Stand-in for Android.AccessibilityServices.AccessibilityServiceInfo; the app imports the Android.AccessibilityServices namespace without using anything from it, and a
// namespace needs a type to exist.
namespace Android.AccessibilityServices
{
    /// <summary>
    /// Stands for an accessibility service.
    /// </summary>
    public class AccessibilityServiceInfo : Java.Lang.Object
    {
    }
}
