/*
 * Turns a WorkPriorityColor into the circle drawable that an MvvmCross binding shows for it,
 * loading each image through ResourceHelper.GetDrawable. Red, Orange and Yellow each get their own
 * drawable, and every other value falls through to a fourth one.
 */
using Android.Graphics.Drawables;
using DMA.Common.Enums;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Droid
{
    public class PriorityColorValueConverter : MvxValueConverter<WorkPriorityColor, Drawable>
    {
        protected override Drawable Convert(WorkPriorityColor value, Type targetType, object parameter, CultureInfo culture)
        {
            Drawable result;
            switch (value)
            {
                case WorkPriorityColor.Red:
                    result = ResourceHelper.GetDrawable(Resource.Drawable.priority_circle_danger);
                    break;
                case WorkPriorityColor.Orange:
                    result = ResourceHelper.GetDrawable(Resource.Drawable.priority_circle_medium);
                    break;
                case WorkPriorityColor.Yellow:
                    result = ResourceHelper.GetDrawable(Resource.Drawable.priority_circle_low);
                    break;
                // Any value not matched above, including an undefined integer cast to the enum,
                // gets the drawable with this literal resource id rather than a named
                // Resource.Drawable constant.
                default:
                    result = ResourceHelper.GetDrawable(2131231025);
                    break;
            }
            return result;
        }
    }
}
