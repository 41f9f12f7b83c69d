/*
 * Maps a bool binding value to a border drawable: exactly true yields the border resource, while
 * false, null or any non-bool value yields null, so no drawable is set.
 */
using System;
using System.Globalization;
using Android.Graphics.Drawables;
using Android.Views;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Droid
{
    public class StrokeRequiredValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool && value.Equals(true))
            {
                return ResourceHelper.GetDrawable(Resource.Drawable.border);
            }

            return null;
        }
    }
}
