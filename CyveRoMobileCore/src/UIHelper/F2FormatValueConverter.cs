/*
 * Binding converter that renders a decimal with exactly two decimals in the device's current
 * culture, ignoring the binding's culture argument, e.g. 3.456 becomes "3.46" in en-US or "3,46"
 * in fr-FR.
 */
using CyveRo.Mobile.Core.Helpers;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Core.UIHelper
{
    public class F2FormatValueConverter : MvxValueConverter<decimal, String>
    {
        public const string StringF2Format = "F2";
        protected override String Convert(decimal value, Type targetType, object parameter,
                                                   CultureInfo culture)
        {
            return value.ToString(F2FormatValueConverter.StringF2Format, CultureInfo.CurrentCulture);
        }
    }
}
