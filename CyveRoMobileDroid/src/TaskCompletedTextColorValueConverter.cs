/*
 * Picks a text color from a bool binding value: false gives the darkGrey resource color and true
 * gives lightGrey, both read through ResourceHelper on each conversion.
 */
using System;
using System.Globalization;
using Android.Graphics;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Droid
{
    public class TaskCompletedTextColorValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value)
            {
                return ResourceHelper.GetColor(Resource.Color.darkGrey);
            }
            else
            {
                return ResourceHelper.GetColor(Resource.Color.lightGrey);
            }
        }
    }
}
