/*
 * Checks decimal input as the user types and shows or hides a dialog's positive button to match.
 * On each change the text goes through the culture service and is then parsed with the current
 * culture. Empty text counts as valid only when the parameters allow it.
 */
using Android.Text;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.Interfaces;
using Java.Lang;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class TextWatcher : Java.Lang.Object, ITextWatcher
    {
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        private readonly AskDecimalParameters decimalParameters;

        private readonly Button PositiveButton;

        #region Constructor

        public TextWatcher(Button positivebutton, ICultureAndGlobalizationService cultureAndGlobalizationService, AskDecimalParameters decimalParameters)
        {
            PositiveButton = positivebutton;
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            // A null parameter set falls back to the defaults.
            this.decimalParameters = decimalParameters ?? AskDecimalParameters.Default;
        }

        #endregion

        #region Methods

        void ITextWatcher.AfterTextChanged(IEditable s)
        {
        }

        void ITextWatcher.BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        void ITextWatcher.OnTextChanged(ICharSequence s, int start, int before, int count)
        {
            bool result = false;
            // A null or empty result from the culture service takes the AllowEmpty branch without
            // any parse.
            string s1 = cultureAndGlobalizationService.BeforeNumberTryParse(s);
            if (!string.IsNullOrEmpty(s1))
            {
                NumberStyles numStyles = NumberStyles.Float;
                if (!decimalParameters.AllowNegative)
                {
                    // Removing the sign flags from Float makes any text with a sign fail to parse,
                    // so a negative entry hides the button.
                    numStyles = (numStyles & ~NumberStyles.AllowLeadingSign) & ~NumberStyles.AllowTrailingSign;
                }
                result = decimal.TryParse(s1, numStyles, CultureInfo.CurrentCulture, out decimal res);
            }
            else
            {
                result = decimalParameters.AllowEmpty;
            }

            // Invisible, unlike Gone, keeps the button's space in the layout while it is hidden.
            PositiveButton.Activated = result;
            PositiveButton.Visibility = result ? ViewStates.Visible : ViewStates.Invisible;
        }

        #endregion
    }


}
