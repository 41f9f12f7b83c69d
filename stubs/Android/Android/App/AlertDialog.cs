// Stand-in for Android.App.AlertDialog: a dialog with a title, a message or custom view, and up to three buttons.
// The buttons are real Button views: clicking one runs its listener, then closes the dialog.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// A dialog asking the user something.
    /// </summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, Button> buttons = new Dictionary<DialogButtonType, Button>();

        /// <summary>
        /// An alert dialog of the context.
        /// </summary>
        protected internal AlertDialog(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// The custom view, or null.
        /// </summary>
        public View View { get; private set; }

        /// <summary>
        /// Sets the message.
        /// </summary>
        public void SetMessage(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Sets the custom view.
        /// </summary>
        public virtual void SetView(View view)
        {
            View = view;
            SetContentView(view);
        }

        /// <summary>
        /// Sets a button: its text and what a click does (the dialog closes afterwards).
        /// </summary>
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            Button button = new Button(Context) { Text = text };
            button.Click += (sender, e) =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(whichButton));
                Dismiss();
            };
            buttons[(DialogButtonType)whichButton] = button;
        }

        /// <summary>
        /// The button (DialogButtonType value), or null when the dialog has none.
        /// </summary>
        public virtual Button GetButton(int whichButton)
        {
            buttons.TryGetValue((DialogButtonType)whichButton, out Button button);
            return button;
        }

        /// <summary>
        /// Builds alert dialogs.
        /// </summary>
        public class Builder : Java.Lang.Object
        {
            private readonly Context context;
            private readonly List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>> buttons = new List<Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>>>();
            private string title;
            private string message;
            private View view;
            private bool cancelable = true;

            /// <summary>
            /// A builder of dialogs in the context.
            /// </summary>
            public Builder(Context context)
            {
                this.context = context;
            }

            /// <summary>
            /// Sets the title.
            /// </summary>
            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            /// <summary>
            /// Sets the message.
            /// </summary>
            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            /// <summary>
            /// Sets the custom view.
            /// </summary>
            public virtual Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            /// <summary>
            /// Sets whether the back key cancels the dialog.
            /// </summary>
            public virtual Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            /// <summary>
            /// Sets the accepting button.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add(Tuple.Create(DialogButtonType.Positive, text, handler));
                return this;
            }

            /// <summary>
            /// Sets the refusing button.
            /// </summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add(Tuple.Create(DialogButtonType.Negative, text, handler));
                return this;
            }

            /// <summary>
            /// Sets the third button.
            /// </summary>
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttons.Add(Tuple.Create(DialogButtonType.Neutral, text, handler));
                return this;
            }

            /// <summary>
            /// Makes the dialog.
            /// </summary>
            public virtual AlertDialog Create()
            {
                AlertDialog dialog = new AlertDialog(context);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                if (view != null)
                    dialog.SetView(view);
                dialog.SetCancelable(cancelable);
                foreach (Tuple<DialogButtonType, string, EventHandler<DialogClickEventArgs>> button in buttons)
                    dialog.SetButton((int)button.Item1, button.Item2, button.Item3);
                return dialog;
            }

            /// <summary>
            /// Makes the dialog and shows it.
            /// </summary>
            public virtual AlertDialog Show()
            {
                AlertDialog dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
