// Stand-in for MvvmCross.Converters.MvxValueConverter (MvvmCross core).
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Untyped converter base: a direction that is not overridden has no value.
    /// </summary>
    public abstract class MvxValueConverter : IMvxValueConverter
    {
        /// <inheritdoc />
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxBindingConstant.UnsetValue;
        }

        /// <inheritdoc />
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return MvxBindingConstant.UnsetValue;
        }
    }
}
