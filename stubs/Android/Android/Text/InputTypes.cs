// Stand-in for Android.Text.InputTypes: the kind of text a field takes.
using System;

namespace Android.Text
{
    /// <summary>
    /// Kind of input of a text field.
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        /// <summary>No editing.</summary>
        Null = 0,

        /// <summary>Plain text.</summary>
        ClassText = 1,

        /// <summary>A number.</summary>
        ClassNumber = 2,

        /// <summary>A phone number.</summary>
        ClassPhone = 3,

        /// <summary>A date or time.</summary>
        ClassDatetime = 4,

        /// <summary>An e-mail address (with ClassText).</summary>
        TextVariationEmailAddress = 32,

        /// <summary>A password (with ClassText).</summary>
        TextVariationPassword = 128,

        /// <summary>Signed number (with ClassNumber).</summary>
        NumberFlagSigned = 4096,

        /// <summary>Decimal number (with ClassNumber).</summary>
        NumberFlagDecimal = 8192,

        /// <summary>Several lines (with ClassText).</summary>
        TextFlagMultiLine = 131072
    }
}
