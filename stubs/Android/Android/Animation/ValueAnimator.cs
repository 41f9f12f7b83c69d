// Stand-in for Android.Animation.ValueAnimator; the app imports the Android.Animation namespace without using anything from it, and a
// namespace needs a type to exist.
namespace Android.Animation
{
    /// <summary>
    /// Stands for an animation of values.
    /// </summary>
    public class ValueAnimator : Java.Lang.Object
    {
    }
}
