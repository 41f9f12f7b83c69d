/*
 * Two small wrappers around an AlertDialog holding an EditText. TextDialog lets the user edit text
 * and confirm it with a positive button. TextDialogForScan has no confirm button: it treats a
 * short pause after the text changes as the end of input, then reports the text and closes. Both
 * are built in the constructor and shown by Show. Both report any other dismissal as a cancel,
 * using an eventDone flag so only one callback runs.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.Interfaces;
using Timer = System.Timers.Timer;

namespace CyveRo.Mobile.Droid.PlatformSpecific
{
    public class TextDialog
    {
        #region Properties

        public AlertDialog Dialog { get; set; }

        #endregion

        #region Fields

        private EditText _editText;
        private Action cancelAction;
        private Action<string> chooseAction;
        private bool eventDone = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Same dialog, starting with empty text.
        /// </summary>
        public TextDialog(Activity context, string titleText, Action<string> chooseAction, Action cancelAction,
            string validText, string cancelText)
            : this(context, titleText, string.Empty, chooseAction, cancelAction, validText, cancelText)
        { }

        public TextDialog(Activity context,
            string titleText,
            string oldValue,
            Action<string> chooseAction,
            Action cancelAction,
            string validText,
            string cancelText)
        {
            this.cancelAction = cancelAction;
            this.chooseAction = chooseAction;
            _editText = new EditText(context)
            {
                Gravity = GravityFlags.Center,
                Text = oldValue ?? string.Empty,
            };

            var builder = new AlertDialog.Builder(context);
            // The negative button has an empty handler. Closing through it runs OnDismiss, which
            // calls cancelAction because eventDone is still false.
            builder.SetTitle(titleText)
                .SetNegativeButton(cancelText ?? "Cancel",
                    (sender, e) => { })
                .SetPositiveButton(validText ?? "OK", OnOkClicked)
                .SetView(_editText);
            Dialog = builder.Create();
            Dialog.DismissEvent += OnDismiss;
        }

        #endregion

        #region Methods

        public void Show()
        {
            Dialog.Show();
        }

        #region Private Method

        private void OnDismiss(object sender, EventArgs e)
        {
            if (!eventDone && cancelAction != null)
            {
                eventDone = true;
                cancelAction();
            }
        }

        private void OnOkClicked(object sender, DialogClickEventArgs e)
        {
            // Set before the callback, so the dismissal that follows the click is not taken as a
            // cancel.
            eventDone = true;
            chooseAction?.Invoke(_editText.Text);
        }
        #endregion

        #endregion
    }

    public class TextDialogForScan
    {

        #region Properties

        public AlertDialog Dialog { get; set; }

        #endregion

        #region Fields

        private EditText _editText;
        private Action cancelAction;
        private Action<string> chooseAction;
        private bool eventDone = false;
        private Timer timer;

        #endregion

        #region Constructor

        public TextDialogForScan(Activity context,
            string titleText,
            string cancelText,
            Action<string> chooseAction,
            Action cancelAction)
        {
            this.cancelAction = cancelAction;
            this.chooseAction = chooseAction;
            // Zero size, zero text size and a hidden cursor let input collect in the field without
            // being seen.
            _editText = new EditText(context)
            {
                Gravity = GravityFlags.Center,
                LayoutParameters = new ViewGroup.LayoutParams(0, 0),
                Text = string.Empty,
                TextSize = 0f,
            };
            _editText.SetCursorVisible(false);
            _editText.TextChanged += OnTextChanged;

            var builder = new AlertDialog.Builder(context);
            builder.SetTitle(titleText)
                .SetNegativeButton(cancelText ?? "Cancel",
                    (sender, e) => { })
                .SetView(_editText);
            Dialog = builder.Create();
            Dialog.DismissEvent += OnDismiss;
        }

        #endregion

        #region Methods

        public void Show()
        {
            Dialog.Show();
        }

        #region Private Method

        private void OnDismiss(object sender, EventArgs e)
        {
            if (!eventDone && cancelAction != null)
            {
                eventDone = true;
                cancelAction();
            }
        }

        /// <summary>
        /// Restarts a one-shot timer of 90 milliseconds on each change, so the text is reported
        /// only once changes stop for that long. Example: characters arriving 10 ms apart keep
        /// resetting the timer, and 90 ms after the last one OnTimedEvent runs.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (timer == null)
            {
                timer = new(90);
                timer.AutoReset = false;
                timer.Elapsed += OnTimedEvent;
            }
            else
            {
                timer.Stop();
            }
            timer.Start();
        }
        #region TimedEvent
        /// <summary>
        /// Drops the timer so a later change creates a new one, then marks the result as given and
        /// passes on the collected text. It then closes the dialog, and OnDismiss skips
        /// cancelAction because eventDone is set.
        /// </summary>
        private void OnTimedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            timer.Dispose();
            timer = null;
            eventDone = true;
            chooseAction.Invoke(_editText.Text);
            Dialog.Dismiss();
        }

        #endregion
        #endregion

        #endregion
    }
}
