// Part of the MvvmCross Android binding stand-in: MvvmCross' rule for reading a bound value as true or false (the
// Visibility plugin's IsATrueValue).
using System;

namespace MvvmCross.Platforms.Android.Binding
{
    /// <summary>
    /// Truth of a bound value: null, false, a number not above zero, and an empty text are false.
    /// </summary>
    public static class MvxTruth
    {
        /// <summary>True unless the value is one of the false ones.</summary>
        public static bool IsTrue(object value)
        {
            switch (value)
            {
                case null:
                    return false;
                case bool flag:
                    return flag;
                case string text:
                    return !string.IsNullOrWhiteSpace(text);
                case IConvertible number when number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal:
                    return Convert.ToDouble(number) > 0;
                default:
                    return true;
            }
        }
    }
}
