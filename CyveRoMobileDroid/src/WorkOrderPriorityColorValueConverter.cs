/*
 * Maps a WorkPriorityColor to a priority circle drawable for MvvmCross bindings, fetched through
 * ResourceHelper.GetDrawable, where only Red and Orange are matched explicitly.
 */
using Android.Graphics.Drawables;
using DMA.Common.Enums;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Droid
{
    public class WorkOrderPriorityColorValueConverter : MvxValueConverter<WorkPriorityColor, Drawable>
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

                // Yellow and every other value, including an undefined integer cast to the enum,
                // share the low-priority circle, so every input reaches a GetDrawable call.
                default:
                    result = ResourceHelper.GetDrawable(Resource.Drawable.priority_circle_low);
                    break;
            }
            return result;
        }
    }
}
