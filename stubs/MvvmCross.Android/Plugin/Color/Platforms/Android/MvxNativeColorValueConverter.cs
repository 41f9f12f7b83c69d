// Stand-in for MvvmCross.Plugin.Color.Platforms.Android.MvxNativeColorValueConverter (MvvmCross Color plugin):
// registered as the "NativeColor" converter.
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    /// <summary>
    /// A platform-neutral colour (System.Drawing.Color) as an Android colour.
    /// </summary>
    public class MvxNativeColorValueConverter : MvxValueConverter<System.Drawing.Color, global::Android.Graphics.Color>
    {
        /// <inheritdoc />
        protected override global::Android.Graphics.Color Convert(System.Drawing.Color value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToNativeColor();
        }
    }
}
