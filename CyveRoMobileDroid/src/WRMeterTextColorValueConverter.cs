/*
 * Picks a text color from a bool binding value: false gives the meter_in_range resource color and
 * true gives white, both read through ResourceHelper at conversion time.
 */
using System;
using System.Globalization;
using Android.Graphics;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Droid
{
    public class WRMeterTextColorValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
            {
                return ResourceHelper.GetColor(Resource.Color.meter_in_range);
            }
            else
            {
                return ResourceHelper.GetColor(Resource.Color.white);
            }
        }
    }
}
