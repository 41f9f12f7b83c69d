// Stand-in for MvvmCross.Converters.MvxValueConverter<TFrom, TTo> (MvvmCross core).
using System;
using System.Globalization;

namespace MvvmCross.Converters
{
    /// <summary>
    /// Typed converter base: a value of the wrong type, or a direction that is not overridden,
    /// has no value.
    /// </summary>
    public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Fits<TFrom>(value))
            {
                return MvxBindingConstant.UnsetValue;
            }
            try
            {
                return Convert((TFrom)value, targetType, parameter, culture);
            }
            catch (NotImplementedException)
            {
                return MvxBindingConstant.UnsetValue;
            }
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Fits<TTo>(value))
            {
                return MvxBindingConstant.UnsetValue;
            }
            try
            {
                return ConvertBack((TTo)value, targetType, parameter, culture);
            }
            catch (NotImplementedException)
            {
                return MvxBindingConstant.UnsetValue;
            }
        }

        /// <summary>From the view model's value to the view's.</summary>
        protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>From the view's value to the view model's.</summary>
        protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static bool Fits<T>(object value)
        {
            return value is T || (value == null && default(T) == null);
        }
    }
}
