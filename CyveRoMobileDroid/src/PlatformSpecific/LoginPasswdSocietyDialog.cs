/*
 * Builds and immediately shows an Android alert dialog with login, password and society text
 * fields stacked vertically, then reports the result through the caller's callbacks. Pressing the
 * positive button passes the three entered texts to validAction. Any other dismissal calls
 * cancelAction instead. The shared eventDone flag keeps a dismissal that follows a handled OK
 * press from also triggering the cancel callback. Both paths hide the soft keyboard first.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.Interfaces;
using Android.Views.InputMethods;
using CyveRo.Mobile.Droid.Helpers;
using Debug = System.Diagnostics.Debug;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class LoginPasswdSocietyDialog
    {
        private readonly LinearLayout linLayout;
        private readonly EditText loginEdit;
        private readonly EditText passwdEdit;
        private readonly EditText societyEdit;
        /// <summary>
        /// Set just before either callback runs; the dismiss handler checks it, because a
        /// positive-button click also dismisses the dialog and would otherwise fire cancelAction
        /// too.
        /// </summary>
        private bool eventDone;

        public LoginPasswdSocietyDialog(Android.App.Activity activity ,string loginText, string pwdText, string societyText, string validText, string cancelText, string text, Action<LogOnPwdSocietyResult> validAction, Action cancelAction)
        {

            linLayout = new LinearLayout(activity);
            linLayout.Orientation = Orientation.Vertical;
            LinearLayout.LayoutParams linLayoutParam = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            linLayout.LayoutParameters = linLayoutParam;

            //padding on all sides
            linLayout.SetPadding(UIHelper.GetPixelFromDp(5), UIHelper.GetPixelFromDp(5), UIHelper.GetPixelFromDp(5), UIHelper.GetPixelFromDp(5));

            loginEdit = new EditText(activity);
            loginEdit.Hint = loginText ?? "Login";

            passwdEdit = new EditText(activity);
            passwdEdit.Hint = pwdText ?? "Password";
            // ClassText is the base input class the password variation applies to; together they
            // mask the typed characters.
            passwdEdit.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;


            societyEdit = new EditText(activity);
            societyEdit.Hint = societyText ?? "Society";

            linLayout.AddView(loginEdit, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            linLayout.AddView(passwdEdit, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            linLayout.AddView(societyEdit, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));

            var builder = new Android.App.AlertDialog.Builder(activity);
            builder.SetMessage(text ?? "Auth");

            // When validAction is null, eventDone stays false, so the dismissal that follows this
            // click ends up running cancelAction.
            builder.SetPositiveButton(validText ?? "OK", (o, e) =>
            {
                if (validAction != null)
                {
                    HideKeyboard(loginEdit);
                    eventDone = true;
                    validAction(
                        new LogOnPwdSocietyResult
                        {
                            LogOn = loginEdit.Text,
                            Passwd = passwdEdit.Text,
                            Society = societyEdit.Text
                        });
                }
            });
            // The handler is empty because the button's dismissal alone is enough; cancelAction
            // then runs from DismissEvent.
            builder.SetNegativeButton(cancelText ?? "Cancel", (o, e) => {});

            builder.SetView(linLayout); //your Linear Layout  here ! 

             var dialog = builder.Create();
            // Runs on every dismissal, whichever way the dialog closes, so it is the single place
            // where cancellation is reported.
            dialog.DismissEvent += (sender, e) =>
            {
                if (cancelAction != null && !eventDone)
                {
                    HideKeyboard(loginEdit);
                    eventDone = true;
                    cancelAction();
                }
            };
            // Shown from the constructor, so callers only need to create the object.
            dialog.Show();
        }

        private static void HideKeyboard(View pView)
        {
            // Uses the application context, so the keyboard can be hidden without the activity;
            // the view's window token selects which window's input is closed.
            var service = Android.App.Application.Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // ReSharper disable once PossibleNullReferenceException
            service.HideSoftInputFromWindow(pView.WindowToken, HideSoftInputFlags.None);
        }
    }
}
