// Stand-in for MvvmCross.Plugin.Color.MvxHexParser (MvvmCross Color plugin).
using System;
using System.Globalization;

namespace MvvmCross.Plugin.Color
{
    /// <summary>
    /// Reads colours written in hex, with or without '#': RGB, RGBA, RRGGBB or RRGGBBAA.
    /// </summary>
    public static class MvxHexParser
    {
        /// <summary>The colour of the text; throws FormatException for another form.</summary>
        public static System.Drawing.Color ColorFromHexString(string hexString)
        {
            var hex = hexString.Trim().TrimStart('#');
            switch (hex.Length)
            {
                case 3:
                    return System.Drawing.Color.FromArgb(255, Digit(hex, 0) * 17, Digit(hex, 1) * 17, Digit(hex, 2) * 17);
                case 4:
                    return System.Drawing.Color.FromArgb(Digit(hex, 3) * 17, Digit(hex, 0) * 17, Digit(hex, 1) * 17, Digit(hex, 2) * 17);
                case 6:
                    return System.Drawing.Color.FromArgb(255, Pair(hex, 0), Pair(hex, 2), Pair(hex, 4));
                case 8:
                    return System.Drawing.Color.FromArgb(Pair(hex, 6), Pair(hex, 0), Pair(hex, 2), Pair(hex, 4));
                default:
                    throw new FormatException($"Unable to parse the colour '{hexString}'");
            }
        }

        private static int Digit(string hex, int index)
        {
            return int.Parse(hex.Substring(index, 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        private static int Pair(string hex, int index)
        {
            return int.Parse(hex.Substring(index, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
    }
}
