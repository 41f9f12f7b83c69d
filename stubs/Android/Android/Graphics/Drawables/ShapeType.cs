// Stand-in for Android.Graphics.Drawables.ShapeType.
namespace Android.Graphics.Drawables
{
    /// <summary>
    /// Shape of a GradientDrawable.
    /// </summary>
    public enum ShapeType
    {
        /// <summary>A rectangle.</summary>
        Rectangle = 0,

        /// <summary>An oval.</summary>
        Oval = 1,

        /// <summary>A line.</summary>
        Line = 2,

        /// <summary>A ring.</summary>
        Ring = 3
    }
}
