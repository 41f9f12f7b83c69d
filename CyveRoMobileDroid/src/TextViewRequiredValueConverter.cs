/*
 * Turns a bool binding value into a text color: true gives the red resource color and false the
 * grey one, so a set flag shows in red.
 */
using System;
using System.Globalization;
using Android.Graphics;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Droid
{
    public class TextViewRequiredValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value)
            {
                return ResourceHelper.GetColor(Resource.Color.red);
            }
            else
            {
                return ResourceHelper.GetColor(Resource.Color.grey);
            }
        }
    }
}
