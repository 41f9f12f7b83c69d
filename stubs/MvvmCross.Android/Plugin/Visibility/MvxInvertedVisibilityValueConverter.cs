// Stand-in for MvvmCross.Plugin.Visibility.MvxInvertedVisibilityValueConverter (MvvmCross Visibility plugin, with its
// Android visibility): registered as the "InvertedVisibility" converter.
using System;
using System.Globalization;
using Android.Views;
using MvvmCross.Converters;
using MvvmCross.Platforms.Android.Binding;

namespace MvvmCross.Plugin.Visibility
{
    /// <summary>
    /// Gone for a true value (see MvxTruth), Visible otherwise.
    /// </summary>
    public class MvxInvertedVisibilityValueConverter : MvxValueConverter
    {
        /// <inheritdoc />
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxTruth.IsTrue(value) ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
