// Stand-in for Android.Renderscripts.RenderScript; the app imports the Android.Renderscripts namespace without using anything from it, and a
// namespace needs a type to exist.
namespace Android.Renderscripts
{
    /// <summary>
    /// Stands for the RenderScript compute engine.
    /// </summary>
    public class RenderScript : Java.Lang.Object
    {
    }
}
