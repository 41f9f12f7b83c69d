/*
 * Binding converter that cuts a string down to a maximum number of lines through
 * StringHelper.GetMaxNLines; the binding parameter must be a boxed int, since it is cast directly.
 */
using System;
using System.Globalization;
using CyveRo.Mobile.Core.Helpers;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Core.UIHelper
{
    public class MaxLineValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            int maxLines = (int)parameter;

            string label = StringHelper.GetMaxNLines(value, maxLines);
            return label;
        }
    }
}
