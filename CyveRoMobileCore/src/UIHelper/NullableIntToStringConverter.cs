/*
 * Two-way binding converter between int? and text: null displays as an empty string, and on the
 * way back empty, null or unparsable text becomes null.
 */
using System;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Core.UIHelper
{
    public class NullableIntToStringConverter : MvxValueConverter<int?, string>
    {
        protected override string Convert(int? value, Type targetType, object parameter,
                                                   System.Globalization.CultureInfo culture)
        {
            if (value.HasValue)
                return value.ToString();

            return string.Empty;
        }

        protected override int? ConvertBack(string value, Type targetType, object parameter,
                                          System.Globalization.CultureInfo culture)
        {
            int? res = null;
            if (!String.IsNullOrEmpty(value))
            {
                int i;
                // TryParse uses the current culture and default integer style, so "42" and "-7"
                // parse, while "12a", "3.5" or "1,000" leave the result null.
                bool valid = int.TryParse(value, out i);
                if (valid)
                    res = i;
            }
            return res;
        }
    }
}
