/*
 * MvvmCross value converters that turn view-model values (flags, enums, labels, fractions, file
 * paths) into Android drawables, colors, integers and strings for layout bindings. Each converter
 * keeps no state, except CellLabelValueConverter, which takes the translations service from the
 * MvvmCross IoC container when it is constructed. Most drawables come from ResourceHelper by
 * resource id. Unmatched inputs fall back to a default: null for an empty path, a transparent
 * drawable for an unknown task type, and the red shape for a non-bool value.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using DMA.Common.Enums;
using DMA.Common.Models;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Droid.Helpers;
using MvvmCross;
using MvvmCross.Converters;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Droid
{
    public class FileNameToDrawableValueConverter : MvxValueConverter<string, Drawable>
    {
        /// <summary>
        /// A null or empty path returns null before Drawable.CreateFromPath is called, so no file
        /// access is attempted. Any other string is treated as a file-system path, and the drawable
        /// decoded from it is returned.
        /// </summary>
        protected override Drawable Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return Drawable.CreateFromPath(value);
            }
            return null;
        }
    }

    public class JobTaskTypeValueConverter : MvxValueConverter<JobTaskType, Drawable>
    {
        protected override Drawable Convert(JobTaskType value, Type targetType, object parameter, CultureInfo culture)
        {
            Drawable drawable;
            // Each listed task type maps to its own icon. Any other value gets a transparent
            // ColorDrawable instead of null, so the bound view still receives a drawable but shows
            // nothing.
            switch (value)
            {
                case JobTaskType.Text:
                    drawable = ResourceHelper.GetDrawable(Resource.Drawable.dblue_ic_text);
                    break;
                case JobTaskType.Number:
                    drawable = ResourceHelper.GetDrawable(Resource.Drawable.dblue_ic_number);
                    break;
                case JobTaskType.Picture:
                    drawable = ResourceHelper.GetDrawable(Resource.Drawable.dblue_ic_image);
                    break;
                default:
                    drawable = new ColorDrawable(Color.Transparent);
                    break;
            }
            return drawable;
        }
    }
    /// <summary>
    /// The untyped base lets the converter see the raw binding value and parameter. A value that is
    /// not a bool, such as null, falls through to the plain red shape, the same result as false.
    /// </summary>
    public class EditTextRequiredValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                bool isSpinner = false;

                // The converter parameter selects the spinner variant. A null parameter, a
                // non-bool parameter or false leaves the plain red shape.
                if (parameter != null && parameter is bool b)
                    isSpinner = b;

                // A false value selects a red shape, which is right-rounded when the spinner flag
                // is set. True always selects the blue shape, whatever the parameter.
                if (!boolValue)
                {
                    if (isSpinner)
                        return ResourceHelper.GetDrawable(Resource.Drawable.edittext_red_round_shape_right_round);
                    return ResourceHelper.GetDrawable(Resource.Drawable.edittext_red_round_shape);
                }

                return ResourceHelper.GetDrawable(Resource.Drawable.edittext_blue_round_shape);
            }

            return ResourceHelper.GetDrawable(Resource.Drawable.edittext_red_round_shape);
        }
    }
    public class EdgeButtonShapeValueConverter : MvxValueConverter<bool, Drawable>
    {
        protected override Drawable Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // False gives the left-edge variant of the blue button shape, and true gives the fully
            // rounded one.
            if (!value)
                return ResourceHelper.GetDrawable(Resource.Drawable.button_blue_round_shape_left_edge);

            return ResourceHelper.GetDrawable(Resource.Drawable.button_blue_round_shape);
        }
    }
    public class CellBackgroundColorValueConverter : MvxValueConverter<bool, Drawable>
    {
        protected override Drawable Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both branches pass raw numeric resource ids instead of Resource.Drawable constants.
            // False selects the first id and true selects the second.
            if (!value)
                return ResourceHelper.GetDrawable(2131099675);

            return ResourceHelper.GetDrawable(2131099933);
        }
    }

    public class TextViewBlueValueConverter : MvxValueConverter<bool, Color>
    {
        protected override Color Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // True colours the text blue, and false colours it dark gray.
            if (value)
                return ResourceHelper.GetColor(Resource.Color.blue);

            return ResourceHelper.GetColor(Resource.Color.darkGray);
        }
    }

    public class PercentValueConverter : MvxValueConverter<float, int>
    {
        protected override int Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            // Scales a fraction to a whole percent by truncating toward zero, not rounding: 0.456
            // becomes 45.6 and then 45. Values outside 0..1 are not clamped, so 1.5 gives 150.
            return (int)(value * 100);
        }
    }

    public class CellLabelValueConverter : MvxValueConverter<Label, string>
    {
        /// <summary>
        /// The service is resolved once in the constructor, so ITranslationsService must already be
        /// registered in the MvvmCross IoC container when the converter is created.
        /// </summary>
        private readonly ITranslationsService transService;
        public CellLabelValueConverter() {
            this.transService = Mvx.IoCProvider.Resolve<ITranslationsService>();
        }
        protected override string Convert(Label value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter that is not a string, or is empty, means no suffix. Otherwise the suffix
            // is appended after translation: with parameter ":" a label that translates to "Name"
            // becomes "Name:".
            string suffix = parameter as string;
            if(!string.IsNullOrEmpty(suffix))
                return transService.GetLabel(value)+suffix;
            return transService.GetLabel(value);
        }
    }

    public class PlayButtonDrawableValueConverter : MvxValueConverter<bool, string>
    {
        protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns a drawable resource name, not a Drawable, so the bound target must resolve
            // the name itself. True gives the pause icon name and false the play icon name.
            return value ? "dblue_circle_pause" : "dblue_circle_play";
        }
    }
}
