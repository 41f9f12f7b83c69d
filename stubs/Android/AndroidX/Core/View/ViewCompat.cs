// Stand-in for AndroidX.Core.View.ViewCompat; the app imports the AndroidX.Core.View namespace without using
// anything from it, and a namespace needs a type to exist.
namespace AndroidX.Core.View
{
    /// <summary>
    /// Stands for the view helpers working on every API level.
    /// </summary>
    public class ViewCompat : Java.Lang.Object
    {
    }
}
