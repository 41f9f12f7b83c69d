// Stand-in for Android.Util.ComplexUnitType: units of dimensions.
namespace Android.Util
{
    /// <summary>
    /// Unit of a dimension.
    /// </summary>
    public enum ComplexUnitType
    {
        /// <summary>Pixels.</summary>
        Px = 0,

        /// <summary>Density-independent pixels.</summary>
        Dip = 1,

        /// <summary>Scaled pixels (fonts).</summary>
        Sp = 2,

        /// <summary>Points.</summary>
        Pt = 3
    }
}
