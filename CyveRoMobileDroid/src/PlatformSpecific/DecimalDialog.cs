/*
 * Asks the user for one decimal value in a modal Android alert dialog built around a numeric
 * EditText. The constructor builds the dialog and stores the callbacks. Show displays it and then
 * sets up the OK button and the keyboard. The button and dismiss handlers decide which callback
 * runs, and the shared eventDone flag keeps cancelAction from running once chooseAction has. Any
 * dismissal without a successful choice ends in cancelAction.
 */
using Android.App;
using Android.Content;
using Android.Text;
using Android.Widget;
using CyveRo.Mobile.Core.Interfaces;
using System;
using System.Globalization;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class DecimalDialog
    {
        private EditText _editText;

        public DecimalDialog(Android.App.Activity context,
                    string title, decimal? oldValue, Action<decimal?> chooseAction, Action cancelAction, string validText, string cancelText, 
                    ICultureAndGlobalizationService cultureAndGlobalizationService, AskDecimalParameters decimalParameters)
        {
            this.cancelAction = cancelAction;
            this.chooseAction = chooseAction;
            // Null parameters fall back to the defaults, so later reads of AllowEmpty and
            // AllowNegative need no null check.
            this.decimalParameters = decimalParameters ?? AskDecimalParameters.Default;


            if (oldValue.HasValue)
            {
                // The old value is written in the current culture, so 3.5 appears as "3,5" under a
                // comma culture and parses back the same way in OnOkClicked.
                _editText = new EditText(context)
                {
                    Gravity = Android.Views.GravityFlags.Center,
                    Text = oldValue.Value.ToString(CultureInfo.CurrentCulture)
                };
                
            } else
            {
                // _editText est dans la classe
                _editText = new EditText(context)
                {
                    Gravity = Android.Views.GravityFlags.Center,
                    Text = string.Empty
                };
            }

            // This gives a decimal number keyboard; the signed flag below adds the minus key only
            // when negatives are allowed.
            var inputTypes = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            
            if ( this.decimalParameters.AllowNegative)
            {
                inputTypes |= InputTypes.NumberFlagSigned;
            }

            _editText.SetRawInputType(inputTypes);



            var alert = new AlertDialog.Builder(context);

            alert.SetTitle(title ?? string.Empty)
                .SetNegativeButton(cancelText ?? "Cancel", OnCancelClicked)
                .SetPositiveButton(validText ?? "OK", OnOkClicked)
                .SetCancelable(false)
                .SetView(_editText);

            // An AlertDialog dismisses itself after its OK or Cancel click, so OnDismiss sees
            // every way it closes; SetCancelable(false) rules out back-button and outside-touch
            // closing.
            Dialog = alert.Create();
            Dialog.DismissEvent += OnDismiss;

            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
        }

        public AlertDialog Dialog { get; set; }

        public void Show()
        {
            Dialog.Show();

            // The buttons exist only once the dialog is shown, so this lookup must come after
            // Show.
            var okButton = Dialog.GetButton((int)DialogButtonType.Positive);

            // The OK button starts visible only when an empty answer is allowed; the text watcher
            // then receives the button and the parameters.
            okButton.Activated = decimalParameters.AllowEmpty;
            okButton.Visibility= decimalParameters.AllowEmpty? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible; 
            _editText.AddTextChangedListener(new TextWatcher(okButton, this.cultureAndGlobalizationService, decimalParameters));
       

            ShowKeyboard(_editText);
        }


        private Action cancelAction;
        private Action<decimal?> chooseAction;

        /// <summary>
        /// Set once a value has been delivered, so that OnDismiss does not also call cancelAction
        /// after chooseAction.
        /// </summary>
        private bool eventDone;
        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;
        private readonly AskDecimalParameters decimalParameters;

        static void HideKeyboard(Android.Views.View pView) //Added this to hide Android keyboard if dismissed by pressing return button
        {
            if ((Application.Context.GetSystemService("input_method") is Android.Views.InputMethods.InputMethodManager oInputMethodManager))
            {
                oInputMethodManager.HideSoftInputFromWindow(pView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
        }

        static void ShowKeyboard(Android.Views.View view)
        {
            view.RequestFocus();
            if ((Application.Context.GetSystemService("input_method") is Android.Views.InputMethods.InputMethodManager oInputMethodManager))
            {
                oInputMethodManager.ShowSoftInput(view, Android.Views.InputMethods.ShowFlags.Forced);
                oInputMethodManager.ToggleSoftInput(Android.Views.InputMethods.ShowFlags.Forced, Android.Views.InputMethods.HideSoftInputFlags.ImplicitOnly);
            }
        }

        void OnCancelClicked(object sender, DialogClickEventArgs e)
        {
            HideKeyboard(_editText);
        }

        void OnDismiss(object sender, EventArgs e)
        {
            if (!eventDone && cancelAction != null) 
            {
                eventDone = true;
                cancelAction();
            }
        }

        /// <summary>
        /// The text goes through the service's BeforeNumberTryParse step before parsing; for
        /// example, "12,5" under a comma culture gives chooseAction(12.5). If the text does not
        /// parse, or is empty while AllowEmpty is false, eventDone stays false and the automatic
        /// dismissal leads to cancelAction. The same happens when chooseAction is null.
        /// </summary>
        void OnOkClicked(object sender, DialogClickEventArgs e)
        {
            if (chooseAction != null)
            {
                HideKeyboard(_editText);

                var textString = cultureAndGlobalizationService.BeforeNumberTryParse(_editText.Text);

                if (! string.IsNullOrEmpty(textString) )
                {
                    if (decimal.TryParse(textString, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal result))
                    {
                        eventDone = true;
                        chooseAction?.Invoke(result);
                        return;
                    }
                }
                else
                {
                    if (this.decimalParameters.AllowEmpty)
                    {
                        eventDone = true;
                        chooseAction?.Invoke(null);
                    }
                }
                

            }
        }

    }

}
