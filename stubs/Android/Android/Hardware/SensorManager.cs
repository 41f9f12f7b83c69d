// Stand-in for Android.Hardware.SensorManager; the app imports the Android.Hardware namespace without using anything from it, and a
// namespace needs a type to exist.
namespace Android.Hardware
{
    /// <summary>
    /// Stands for the device's sensors.
    /// </summary>
    public class SensorManager : Java.Lang.Object
    {
    }
}
