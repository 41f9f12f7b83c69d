using System;
using System.Collections.Generic;

namespace CyveRo.Mobile.Core.Helpers
{
    /// <summary>
    /// Text helpers shared by the models, services and screens.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Shown in place of a missing value.
        /// </summary>
        public const string EmptyPlaceHolder = "-";

        /// <summary>
        /// Line break used in texts built for display.
        /// </summary>
        public static string NewLine => Environment.NewLine;

        /// <summary>
        /// Accented and other non-ASCII letters (key: every form of the letter) and the plain
        /// ASCII text that replaces them.
        /// </summary>
        public static IReadOnlyDictionary<string, string> ForeignCharacters { get; } = new Dictionary<string, string>
        {
            { "äæǽ", "ae" },
            { "öœ", "oe" },
            { "ü", "ue" },
            { "Ä", "Ae" },
            { "Ü", "Ue" },
            { "Ö", "Oe" },
            { "ÀÁÂÃÅǺĀĂĄǍΑΆẢẠẦẪẨẬẰẮẴẲẶ", "A" },
            { "àáâãåǻāăąǎªαάảạầấẫẩậằắẵẳặ", "a" },
            { "ÇĆĈĊČ", "C" },
            { "çćĉċč", "c" },
            { "ÐĎĐ", "D" },
            { "ðďđ", "d" },
            { "ÈÉÊËĒĔĖĘĚẼẺẸỀẾỄỂỆ", "E" },
            { "èéêëēĕėęěẽẻẹềếễểệ", "e" },
            { "ĜĞĠĢ", "G" },
            { "ĝğġģ", "g" },
            { "ĤĦ", "H" },
            { "ĥħ", "h" },
            { "ÌÍÎÏĨĪĬǏĮİỈỊ", "I" },
            { "ìíîïĩīĭǐįıỉị", "i" },
            { "Ĵ", "J" },
            { "ĵ", "j" },
            { "Ķ", "K" },
            { "ķ", "k" },
            { "ĹĻĽĿŁ", "L" },
            { "ĺļľŀł", "l" },
            { "ÑŃŅŇ", "N" },
            { "ñńņňŉ", "n" },
            { "ÒÓÔÕŌŎǑŐƠØǾỎỌỒỐỖỔỘỜỚỠỞỢ", "O" },
            { "òóôõōŏǒőơøǿºỏọồốỗổộờớỡởợ", "o" },
            { "ŔŖŘ", "R" },
            { "ŕŗř", "r" },
            { "ŚŜŞȘŠ", "S" },
            { "śŝşșšſ", "s" },
            { "ŢȚŤŦ", "T" },
            { "ţțťŧ", "t" },
            { "ÙÚÛŨŪŬŮŰŲƯǓǕǗǙǛỦỤỪỨỮỬỰ", "U" },
            { "ùúûũūŭůűųưǔǖǘǚǜủụừứữửự", "u" },
            { "ÝŸŶỲỸỶỴ", "Y" },
            { "ýÿŷỳỹỷỵ", "y" },
            { "Ŵ", "W" },
            { "ŵ", "w" },
            { "ŹŻŽ", "Z" },
            { "źżž", "z" },
            { "ÆǼ", "AE" },
            { "ß", "ss" },
            { "Ĳ", "IJ" },
            { "ĳ", "ij" },
            { "Œ", "OE" },
            { "ƒ", "f" }
        };

        /// <summary>
        /// Ends the text with a slash, adding one only when it is missing.
        /// </summary>
        public static string AddSlash(string value)
        {
            if (value == null)
            {
                return "/";
            }

            return value.EndsWith("/", StringComparison.Ordinal) ? value : value + "/";
        }

        /// <summary>
        /// Keeps the first maxLines lines of the text; when lines are cut, the last kept line ends
        /// with "...".
        /// </summary>
        public static string GetMaxNLines(string value, int maxLines)
        {
            if (string.IsNullOrEmpty(value) || maxLines <= 0)
            {
                return value;
            }

            var lines = value.Replace("\r\n", "\n").Split('\n');
            if (lines.Length <= maxLines)
            {
                return value;
            }

            return string.Join(NewLine, lines, 0, maxLines) + "...";
        }

        /// <summary>
        /// Compares two values the way the back office does: a null and an empty text are the same
        /// value, any other texts must be equal character for character.
        /// </summary>
        public static bool StringAreBackOfficeEqual(this string first, string second)
        {
            if (string.IsNullOrEmpty(first))
            {
                return string.IsNullOrEmpty(second);
            }

            return string.Equals(first, second, StringComparison.Ordinal);
        }
    }
}
