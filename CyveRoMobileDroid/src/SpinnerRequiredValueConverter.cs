/*
 * Chooses the outline drawable for a spinner from a bool binding value: false gets the
 * outlined_spinner_required drawable and true gets the plain outlined_spinner one.
 */
using System;
using System.Globalization;
using Android.Graphics.Drawables;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;

namespace CyveRo.Mobile.Droid
{
    public class SpinnerRequiredValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                var boolValue = (bool)value;
                if (!boolValue)
                {
                    return ResourceHelper.GetDrawable(Resource.Drawable.outlined_spinner_required);
                }
                else
                {
                    return ResourceHelper.GetDrawable(Resource.Drawable.outlined_spinner);
                }
            }
            // Null or non-bool values fall back to the required outline, the same as false.
            return ResourceHelper.GetDrawable(Resource.Drawable.outlined_spinner_required);
        }
    }
}
