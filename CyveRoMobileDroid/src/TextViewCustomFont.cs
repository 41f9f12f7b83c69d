/*
 * Converts a bool binding value into a typeface for a text view: false selects UIHelper.BodyFont
 * and true selects UIHelper.BodyBoldFont.
 */
using System;
using System.Globalization;
using Android.Graphics;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Droid
{
    public class TextViewCustomFont : MvxValueConverter<bool, Typeface>
    {
        protected override Typeface Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
            {
                return UIHelper.BodyFont;
            }
            else
            {
                return UIHelper.BodyBoldFont;
            }
        }
    }
}
