/*
 * Shows modal progress dialogs over the current top activity and keeps them on a stack so they can
 * all be dismissed together. Every show and hide is queued to the main thread through the
 * MvvmCross dispatcher without being awaited, so the methods return before a dialog actually
 * appears or closes. Each show variant first hides all existing dialogs, then pushes one new
 * dialog that cannot be cancelled. lastMessage remembers the text for the variants that take none.
 */
using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Platforms.Android;
using System;
using System.Collections.Generic;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class ProgressView : Core.Interfaces.IProgressView
    {
        /// <summary>
        /// Changed inside main-thread actions. IsShowingProgressView and HideProgressView(bool)
        /// read its count from the calling thread, so they reflect only work that has already run.
        /// </summary>
        private readonly Stack<ProgressDialog> dialogs = new Stack<ProgressDialog>();
        private readonly ILogger logger;
        private readonly IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher;
        /// <summary>
        /// Never null, because a null message is stored as an empty string.
        /// </summary>
        private string lastMessage = string.Empty;

        public ProgressView(ILoggerProvider loggerProvider, IMvxMainThreadAsyncDispatcher mvxMainThreadAsyncDispatcher)
        {
            this.logger = loggerProvider.CreateLogger(GetType().Name);
            this.mvxMainThreadAsyncDispatcher = mvxMainThreadAsyncDispatcher;
        }

        public void HideAllProgressViews()
        {
            mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                // Each dialog is popped before it is dismissed, so one that throws is still
                // removed and the loop cannot keep hitting it. The error is logged and the
                // remaining dialogs are still closed.
                while (dialogs.Count > 0)
                {
                    ProgressDialog dialog = dialogs.Pop();
                    try
                    {
                        dialog.Dismiss();
                    }
                    catch (Exception exc)
                    {
                        logger.LogError(exc, "ProgressView.HideAllProgressViews");
                    }
                }

            }, true);
        }

        public void HideProgressView()
        {
            HideAllProgressViews();
        }

        public void HideProgressView(bool isHideKeyboard)
        {
            // The keyboard is hidden only when a dialog is currently on the stack.
            if (dialogs.Count > 0)
            {
                HideKeyboard();
            }
            HideProgressView();
        }

        public bool IsShowingProgressView()
        {
            return dialogs.Count > 0;
        }

        public void ShowDeterminateProgressView(string message, int max)
        {
            // Remembered so that ShowDeterminateProgressView(int) and ShowLatestProgressView can
            // reuse the text.
            lastMessage = message ?? string.Empty;

            HideAllProgressViews();

            Activity activity = GetTopActivity();
            mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                ProgressDialog dialog = new ProgressDialog(activity);
                dialog.SetCancelable(false);
                dialog.SetMessage(message);
                // Horizontal style with Indeterminate false makes the bar fill from 0 up to max as
                // UpdateValue sets Progress.
                dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                dialog.Progress = 0;
                dialog.Max = max;
                dialog.Indeterminate = false;
                dialog.Show();
                dialogs.Push(dialog);
            }, true);
        }

        public void ShowDeterminateProgressView(int max)
        {
            HideAllProgressViews();

            Activity activity = GetTopActivity();
            mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                ProgressDialog dialog = new ProgressDialog(activity);
                dialog.SetCancelable(false);
                // Reuses the last message. For example, after ShowProgressView("Sync"), a call to
                // ShowDeterminateProgressView(10) shows "Sync" with a bar from 0 to 10.
                dialog.SetMessage(lastMessage ?? string.Empty);
                dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                dialog.Progress = 0;
                dialog.Max = max;
                dialog.Indeterminate = false;
                dialog.Show();
                dialogs.Push(dialog);
            }, true);
        }

        public void ShowLatestProgressView()
        {
            ShowProgressView(lastMessage);
        }

        public void ShowProgressView(string message)
        {
            lastMessage = message ?? string.Empty;
            HideAllProgressViews();

            Activity activity = GetTopActivity();
            // When no activity is on top, the existing dialogs are still hidden but nothing new is
            // shown.
            if (activity == null)
            {
                logger.LogTrace("ShowProgressView => no top activity");
                return;
            }
            logger.LogTrace("ShowProgressView => " + activity.GetType().Name);
            mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                ProgressDialog dialog = new ProgressDialog(activity);
                dialog.SetTitle(string.Empty);
                dialog.SetMessage(lastMessage);
                dialog.Indeterminate = true;
                dialog.SetCancelable(false);
                dialog.Show();
                dialogs.Push(dialog);
            }, true);
        }

        public void UpdateValue(int value)
        {
            GetTopActivity();
            mvxMainThreadAsyncDispatcher.ExecuteOnMainThreadAsync(() =>
            {
                // Only the newest dialog is updated, and only if it is determinate. A spinner
                // started by ShowProgressView ignores the value.
                if (dialogs.Count > 0 && dialogs.Peek().Indeterminate == false)
                {
                    dialogs.Peek().Progress = value;
                }
            }, true);
        }

        // https://stackoverflow.com/questions/1109022/how-do-you-close-hide-the-android-soft-keyboard-using-java
        private static void HideKeyboard()
        {
            Activity? activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activity != null && activity.CurrentFocus != null)
            {
                if (Application.Context.GetSystemService(Context.InputMethodService) is InputMethodManager inputMethodManager)
                {
                    // Hides the soft keyboard attached to the focused view's window. Nothing
                    // happens when no view has focus.
                    inputMethodManager.HideSoftInputFromWindow(activity.CurrentFocus.WindowToken, 0);
                }
            }
        }

        private Activity GetTopActivity()
        {
            return Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>()
                .Activity;
        }
    }
}
