/*
 * Yields true only when the bound text is neither null nor empty, so a string of spaces still
 * gives true.
 */
using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Droid
{
    public class VisibleIfTextNotEmptyValueConverter : MvxValueConverter<string, bool>
    {
        protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value);
        }
    }
}
