// Stand-in for MvvmCross.Plugin.Visibility.MvxVisibilityValueConverter (MvvmCross Visibility plugin, with its Android
// visibility): registered as the "Visibility" converter.
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding;

namespace MvvmCross.Plugin.Visibility
{
    /// <summary>
    /// Visible for a true value (see MvxTruth), Gone otherwise.
    /// </summary>
    public class MvxVisibilityValueConverter : MvxValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxTruth.IsTrue(value) ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
