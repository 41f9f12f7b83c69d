/*
 * Binding converter that passes on the negation of a bool, so true displays as false and false as
 * true.
 */
using MvvmCross.Converters;
using System;

namespace CyveRo.Mobile.Core.UIHelper
{
    public class BoolInverterValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !value;
        }
    }
}
