// Stand-in for MvvmCross.Converters.IMvxValueConverter (MvvmCross core).
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Converts a bound value for the view and back.
    /// </summary>
    public interface IMvxValueConverter
    {
        /// <summary>From the view model's value to the view's.</summary>
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>From the view's value to the view model's.</summary>
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
