// Stand-in for Android.Graphics.Color: an ARGB colour.
namespace Android.Graphics
{
    /// <summary>
    /// A colour as alpha, red, green and blue bytes.
    /// </summary>
    public struct Color
    {
        private readonly int argb;

        /// <summary>
        /// The colour of an ARGB int.
        /// </summary>
        public Color(int argb)
        {
            this.argb = argb;
        }

        /// <summary>
        /// An opaque colour.
        /// </summary>
        public Color(int r, int g, int b)
            : this(r, g, b, 255)
        {
        }

        /// <summary>
        /// A colour with alpha.
        /// </summary>
        public Color(int r, int g, int b, int a)
        {
            argb = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
        }

        /// <summary>Opaque white.</summary>
        public static Color White
        {
            get
            {
                return new Color(unchecked((int)0xFFFFFFFF));
            }
        }

        /// <summary>Opaque black.</summary>
        public static Color Black
        {
            get
            {
                return new Color(unchecked((int)0xFF000000));
            }
        }

        /// <summary>Fully transparent.</summary>
        public static Color Transparent
        {
            get
            {
                return new Color(0);
            }
        }

        /// <summary>Alpha byte.</summary>
        public byte A
        {
            get
            {
                return (byte)(argb >> 24);
            }
        }

        /// <summary>Red byte.</summary>
        public byte R
        {
            get
            {
                return (byte)(argb >> 16);
            }
        }

        /// <summary>Green byte.</summary>
        public byte G
        {
            get
            {
                return (byte)(argb >> 8);
            }
        }

        /// <summary>Blue byte.</summary>
        public byte B
        {
            get
            {
                return (byte)argb;
            }
        }

        /// <summary>
        /// A colour from its four components.
        /// </summary>
        public static Color Argb(int alpha, int red, int green, int blue)
        {
            return new Color(red, green, blue, alpha);
        }

        /// <summary>
        /// The ARGB int of the colour.
        /// </summary>
        public int ToArgb()
        {
            return argb;
        }

        /// <summary>
        /// The ARGB int of the colour.
        /// </summary>
        public static implicit operator int(Color color)
        {
            return color.argb;
        }

        /// <summary>
        /// True for the same ARGB value.
        /// </summary>
        public static bool operator ==(Color left, Color right)
        {
            return left.argb == right.argb;
        }

        /// <summary>
        /// True for different ARGB values.
        /// </summary>
        public static bool operator !=(Color left, Color right)
        {
            return left.argb != right.argb;
        }

        /// <summary>
        /// True for a colour of the same ARGB value.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Color other && other.argb == argb;
        }

        /// <summary>
        /// Hash of the ARGB value.
        /// </summary>
        public override int GetHashCode()
        {
            return argb;
        }

        /// <summary>
        /// "#AARRGGBB".
        /// </summary>
        public override string ToString()
        {
            return "#" + ((uint)argb).ToString("X8");
        }
    }
}
