// Stand-in for Android.Media.Orientation: EXIF orientation values.
namespace Android.Media
{
    /// <summary>
    /// How a photo is turned (EXIF orientation).
    /// </summary>
    public enum Orientation
    {
        /// <summary>Unknown.</summary>
        Undefined = 0,

        /// <summary>Upright.</summary>
        Normal = 1,

        /// <summary>Mirrored left-right.</summary>
        FlipHorizontal = 2,

        /// <summary>Upside down.</summary>
        Rotate180 = 3,

        /// <summary>Mirrored top-bottom.</summary>
        FlipVertical = 4,

        /// <summary>Mirrored along the main diagonal.</summary>
        Transpose = 5,

        /// <summary>Turned a quarter clockwise.</summary>
        Rotate90 = 6,

        /// <summary>Mirrored along the other diagonal.</summary>
        Transverse = 7,

        /// <summary>Turned a quarter anticlockwise.</summary>
        Rotate270 = 8
    }
}
