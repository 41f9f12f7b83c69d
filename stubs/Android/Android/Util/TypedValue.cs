// Stand-in for Android.Util.TypedValue: dimension conversions.
namespace Android.Util
{
    /// <summary>
    /// Helpers for typed resource values.
    /// </summary>
    public class TypedValue : Java.Lang.Object
    {
        /// <summary>
        /// Converts a dimension in the unit into pixels.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                case ComplexUnitType.Sp:
                    return value * metrics.Density;
                case ComplexUnitType.Pt:
                    return value * metrics.Density * 160f / 72f;
                default:
                    return value;
            }
        }
    }
}
