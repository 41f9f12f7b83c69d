/*
 * Shows a modal Android dialog asking for a login and a password, stacked vertically in a padded
 * layout. The constructor both builds and shows the dialog, so creating an instance is enough to
 * display it. The OK handler passes both texts to validAction as a LogOnPwdResult. The dismiss
 * handler calls cancelAction for every other way the dialog closes, and the shared eventDone flag
 * keeps the two callbacks exclusive.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Text;
using CyveRo.Mobile.Droid.Helpers;
using Android.Content;
using CyveRo.Mobile.Core.Interfaces;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class LoginPasswdDialog
    {
        readonly EditText loginEdit;
        readonly EditText passwdEdit;
        readonly LinearLayout linLayout;
        private bool eventDone;

        public LoginPasswdDialog(Android.App.Activity activity, string loginText, string pwdText, string validText, string cancelText, string text, Action<LogOnPwdResult> validAction, Action cancelAction)
        {
            linLayout = new LinearLayout(activity);
            linLayout.Orientation = Orientation.Vertical;
            var param = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            linLayout.LayoutParameters = param;
            // Adds five density-independent pixels of padding on each side, converted to pixels by
            // UIHelper.
            linLayout.SetPadding(UIHelper.GetPixelFromDp(5), UIHelper.GetPixelFromDp(5), UIHelper.GetPixelFromDp(5), UIHelper.GetPixelFromDp(5));

            loginEdit = new EditText(activity);
            loginEdit.Hint = loginText ?? "Login";

            passwdEdit = new EditText(activity);
            passwdEdit.Hint = pwdText ?? "Password";
            // Text class with the password variation, so typed characters are masked.
            passwdEdit.InputType = InputTypes.TextVariationPassword | InputTypes.ClassText;

            linLayout.AddView(loginEdit, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            linLayout.AddView(passwdEdit, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

            var alert = new AlertDialog.Builder(activity);
            alert.SetMessage(text ?? "Auth")
                .SetPositiveButton(validText ?? "OK", (o, e) => {
                    // With no validAction the click does nothing, so eventDone stays false and the
                    // automatic dismissal then runs cancelAction.
                    if (validAction != null)
                    {
                        HideKeyboard(loginEdit);
                        eventDone = true;
                        validAction(new LogOnPwdResult() { LogOn = loginEdit.Text, Passwd = passwdEdit.Text });
                    }
                })
                .SetNegativeButton(cancelText ?? "Cancel", (o, e) => { })
                .SetCancelable(false)
                .SetView(linLayout);

            var dialog = alert.Create();
            // The Cancel button does nothing itself; because the dialog is not cancelable, the
            // dismissal that follows a button click is where cancelAction gets called.
            dialog.DismissEvent += (sender, e) =>
            {
                if (cancelAction != null && !eventDone)
                {
                    HideKeyboard(loginEdit);
                    eventDone = true;
                    cancelAction();
                }
            };
            dialog.Show();
        }

        static void HideKeyboard(View pView) //Added this to hide Android keyboard if dismissed by pressing return button
        {
            if ((Application.Context.GetSystemService(Context.InputMethodService) is Android.Views.InputMethods.InputMethodManager oInputMethodManager))
            {
                oInputMethodManager.HideSoftInputFromWindow(pView.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
        }
    }
}
