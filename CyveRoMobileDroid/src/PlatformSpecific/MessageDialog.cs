/*
 * Implements the app's dialog service on Android: confirmations, plain messages, toasts,
 * single-choice lists, and input of dates, times, decimals, text, scanned text and login data.
 * Most methods look up the current top activity through the MvvmCross IoC container and build
 * their dialog inside RunOnUiThread. The method therefore returns before the user answers, and
 * results come back only through the passed callbacks. Ask and Choose treat a dismissal without a
 * choice as a cancel, and a done flag keeps that from firing after a button already reported.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using CyveRo.Mobile.Core.Interfaces;
using CyveRo.Mobile.Droid.Adapters;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Android;
using System;
using System.Collections.Generic;
using System.Timers;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class MessageDialog : MessageDialogBase
    {
        #region Fields

        private readonly ICultureAndGlobalizationService cultureAndGlobalizationService;

        private readonly IMvxAndroidGlobals mvxAndroidGlobals;

        private readonly IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher;

        /// <summary>
        /// Used by Choose, which resets it at its start. Ask uses its own local flag of the same
        /// name instead.
        /// </summary>
        private bool eventDone = false;

        #endregion

        #region Constructor

        public MessageDialog(
            ICultureAndGlobalizationService cultureAndGlobalizationService,
            IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher,
            IMvxAndroidGlobals mvxAndroidGlobals)
        {
            this.cultureAndGlobalizationService = cultureAndGlobalizationService;
            this.mvxMainThreadAsyncDispatcher = mvxMainThreadAsyncDispatcher;
            this.mvxAndroidGlobals = mvxAndroidGlobals;
        }

        #endregion

        #region Methods

        public override void Ask(string yes, string no, string title, string mess, Action yesAction,
            Action noAction)
        {
            // The activity is read on the calling thread, before the UI work is posted to it.
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                // This local flag is one per dialog. It records that a button handler ran, so the
                // dismissal that follows a button press does not call noAction again.
                var eventDone = false;
                var builder = new AlertDialog.Builder(activity);
                // Null message and title become empty strings, and null button labels fall back to
                // OK and Cancel.
                builder.SetMessage(mess ?? string.Empty).SetTitle(title ?? string.Empty)
                    .SetPositiveButton(yes ?? "OK", (e, f) =>
                    {
                        if (yesAction != null)
                        {
                            eventDone = true;
                            yesAction();
                        }
                    }).SetNegativeButton(no ?? "Cancel", (e, f) =>
                    {
                        if (noAction != null)
                        {
                            eventDone = true;
                            noAction();
                        }
                    });

                var dialog = builder.Create();
                // A close without a button, such as a back press or a touch outside, is reported
                // through noAction when one is given.
                dialog.DismissEvent += (o, e) =>
                {
                    if (!eventDone && noAction != null)
                    {
                        eventDone = true;
                        noAction();
                    }
                };
                dialog.Show();
            });
        }


        public override void AskDate(DateTime utcDate, string text, string validText, Action<DateTime> okAction,
            Action cancelAction)
        {
            // The DateDialog constructor shows the picker itself; the instance is not kept.
            new DateDialog(utcDate, text, validText, okAction, cancelAction);
        }

        /// <summary>
        /// Asks the date, then the time on that date; okAction gets both, in UTC. A cancel at either
        /// step ends the question without calling okAction.
        /// </summary>
        public override void AskDateTime(DateTime utcDate, string text, string validText, Action<DateTime> okAction)
        {
            AskDate(utcDate, text, validText,
                date => AskTime(date, text, validText, okAction, () => { }),
                () => { });
        }

        public override void AskDecimal(string text, string cancelText, string validText,
            Action<decimal> okAction, Action cancelAction)
        {
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                // Wraps the caller's non-nullable callback, so a null result from the dialog is
                // passed on as 0.
                Action<decimal?> action = dec =>
                {
                    okAction?.Invoke(dec ?? 0);
                };

                // No initial value, and the default decimal parameters.
                var dialog = new DecimalDialog(activity, text, null, action, cancelAction,
                    validText, cancelText, cultureAndGlobalizationService,
                    AskDecimalParameters.Default);
                dialog.Show();
            });
        }

        public override void AskDecimal(string text, string cancelText, string validText,
            AskDecimalParameters parameters, Action<decimal?> okAction, Action cancelAction)
        {
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                // The caller's parameters and nullable callback go straight to the dialog, so a
                // null result reaches okAction unchanged.
                var dialog = new DecimalDialog(activity, text, null, okAction, cancelAction,
                    validText, cancelText, cultureAndGlobalizationService, parameters);
                dialog.Show();
            });
        }

        public override void AskLogOnPwd(string loginText, string pwdText, string validText, string cancelText,
            string text, Action<LogOnPwdResult> validAction, Action cancelAction)
        {
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                LoginPasswdDialog dialog = new LoginPasswdDialog(
                    activity, loginText, pwdText,
                    validText, cancelText, text,
                    validAction, cancelAction);
            });
        }

        public override void AskLogOnPwdSociety(string loginText, string pwdText, string societyText, string validText, string cancelText, string text, Action<LogOnPwdSocietyResult> validAction, Action cancelAction)
        {
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                LoginPasswdSocietyDialog dialog = new LoginPasswdSocietyDialog(
                    activity, loginText, pwdText,
                    societyText, validText, cancelText, text,
                    validAction, cancelAction);
            });
        }

        public override void AskText(string titleText, string text, string cancelText, string validText,
            Action<string> okAction, Action cancelAction)
        {
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                var dialog = new TextDialog(activity, titleText, text,
                    okAction, cancelAction, validText, cancelText);
                dialog.Show();
            });
        }

        public override void AskTextForScan(string title, string cancelText,
            Action<string> okAction, Action cancelAction)
        {
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                var dialog = new TextDialogForScan(activity, title, cancelText,
                    okAction, cancelAction);
                dialog.Show();
            });
        }

        /// <summary>
        /// Same pattern as AskDate, but picks a time on the date already given.
        /// </summary>
        public override void AskTime(DateTime utcDate, string text, string validText, Action<DateTime> okAction,
            Action cancelAction)
        {
            new TimeDialog(utcDate, text, validText, okAction, cancelAction);
        }

        public override void Choose(string cancelText, string title,
            List<KeyValuePair<string, bool>> items,
            Action<int> chooseAction,
            Action cancelAction)
        {
            // Reset before building the new dialog, so a flag left over from an earlier Choose
            // call does not suppress cancelAction.
            eventDone = false;
            Activity activity = CurrentActivity();
            // The adapter is built on the calling thread from the item list. Each item's bool
            // marks whether that entry can be picked, as the click handler below shows.
            GmChoosingAdapter adapt = new GmChoosingAdapter(activity, items);
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity);
                builder.SetTitle(title ?? string.Empty)
                    .SetNegativeButton(cancelText ?? "Cancel", (sender, e) =>
                    {
                        eventDone = true;
                        cancelAction?.Invoke();
                    });
                AlertDialog dialog = builder.Create();
                ListView listView = new ListView(activity);
                dialog.SetView(listView);

                listView.Adapter = adapt;

                // A tap calls chooseAction only for an enabled item whose index lies inside the
                // list; taps on disabled items leave the dialog open. Example: with items
                // [(A,true),(B,false)], tapping B does nothing, while tapping A calls
                // chooseAction(0) and dismisses the dialog.
                listView.ItemClick += (sender, e) =>
                {
                    if (chooseAction != null && e.Position < items.Count)
                    {
                        if (items[e.Position].Value)
                        {
                            eventDone = true;
                            chooseAction(e.Position);
                            dialog.Dismiss();
                        }
                    }
                };
                // Any dismissal not preceded by a pick or the cancel button is reported as
                // cancelAction. The cancel button sets eventDone before its own callback, so it is
                // not reported twice.
                dialog.DismissEvent += (sender, e) =>
                {
                    if (cancelAction != null && !eventDone)
                    {
                        cancelAction();
                    }
                };
                dialog.Show();
            });
        }

        public override void SendLightMessage(string message)
        {
            // Uses the application context, so the toast does not depend on a current activity. It
            // is shown on the main thread.
            mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
                Toast.MakeText(mvxAndroidGlobals.ApplicationContext, message, ToastLength.Long).Show());
        }

        public override void SendMessage(string message, string title)
        {
            Activity activity = CurrentActivity();
            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity);
                // The OK button has an empty handler; pressing it only closes the dialog.
                builder.SetMessage(message).SetTitle(title ?? string.Empty).SetPositiveButton("OK", (e, f) =>
                {
                });
                var dialog = builder.Create();
                dialog.Show();
            });
        }

        public override void SendMessage(string message)
        {
            // Same dialog with an empty title.
            SendMessage(message, null);
        }

        #region Private Methods
        /// <summary>
        /// Static so the nested DateDialog and TimeDialog classes can call it as well.
        /// </summary>
        private static Activity CurrentActivity()
        {
            IMvxAndroidCurrentTopActivity currentActivity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>();
            Activity activity = currentActivity.Activity;
            return activity;
        }

        #endregion

        #endregion

        #region private class
        public class DateDialog
        {
            /// <summary>
            /// Kept in a field because the cancel handler is a separate method, not a closure.
            /// </summary>
            private readonly Action CancelAction;

            public DateDialog(DateTime utcDate, string text, string validText, Action<DateTime> okAction, Action cancelAction)
            {
                CancelAction = cancelAction;
                Activity activity = CurrentActivity();
                activity.RunOnUiThread(() =>
                {
                    // The picker works in local time: the UTC input is converted here, and the
                    // picked value is converted back before okAction.
                    DateTime localDate = utcDate.ToLocalTime();
                    // DatePickerDialog months are zero-based, so the month argument passed after
                    // this callback is Month - 1.
                    var pickerDate = new DatePickerDialog(activity, (o, e) =>
                    {
                        // Keeps the hour and minute of the incoming date and sets seconds to 0.
                        // Example: a local start of 3 May 14:35 with 10 June picked gives 10 June
                        // 14:35:00 local, then that value in UTC.
                        var z = new DateTime(e.Date.Year, e.Date.Month, e.Date.Day, localDate.Hour, localDate.Minute, 0);
                        okAction?.Invoke(z.ToUniversalTime());
                    }, localDate.Year, localDate.Month - 1, localDate.Day);

                    pickerDate.CancelEvent += PickerDate_CancelEvent;
                    pickerDate.Show();
                });
            }

            private void PickerDate_CancelEvent(object sender, EventArgs e)
            {
                // As with okAction, a null cancelAction is skipped when the picker is cancelled.
                CancelAction?.Invoke();
            }
        }

        public class TimeDialog
        {
            private readonly Action CancelAction;

            public TimeDialog(DateTime utcDate, string text, string validText, Action<DateTime> okAction, Action cancelAction)
            {
                CancelAction = cancelAction;
                Activity activity = CurrentActivity();
                activity.RunOnUiThread(() =>
                {
                    DateTime localDate = utcDate.ToLocalTime();
                    // The final true argument after this callback selects a 24-hour clock.
                    var timepicker = new TimePickerDialog(activity, (o, e) =>
                    {
                        // Keeps the date part of the incoming value, replaces hour and minute, and
                        // sets seconds to 0.
                        var z = new DateTime(localDate.Year, localDate.Month, localDate.Day, e.HourOfDay, e.Minute, 0);
                        okAction?.Invoke(z.ToUniversalTime());
                    }, localDate.Hour, localDate.Minute, true);

                    // Only the picker's cancel event is hooked up here; no dismiss handler is
                    // attached.
                    timepicker.CancelEvent += TimePicker_CancelEvent;

                    timepicker.Show();
                });
            }

            private void TimePicker_CancelEvent(object sender, EventArgs e)
            {
                CancelAction?.Invoke();
            }
        }
        #endregion
    }
}
