// Stand-in for Android.App.Dialog: a window over an activity. Showing it puts it in AppHost.Dialogs until it is
// dismissed; the back key cancels the top cancelable dialog.
using System;
using Android.Content;
using Android.Host;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A dialog window.
    /// </summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        /// <summary>
        /// A dialog of the context.
        /// </summary>
        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        /// <summary>
        /// Raised when the dialog closes.
        /// </summary>
        public event EventHandler DismissEvent;

        /// <summary>
        /// Raised when the dialog is cancelled (back key, outside touch or Cancel).
        /// </summary>
        public event EventHandler CancelEvent;

        /// <summary>
        /// Raised when the dialog shows.
        /// </summary>
        public event EventHandler ShowEvent;

        /// <summary>
        /// Context of the dialog.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// The dialog's window.
        /// </summary>
        public Window Window { get; }

        /// <summary>
        /// Title of the dialog.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// True while shown.
        /// </summary>
        public bool IsShowing { get; private set; }

        /// <summary>
        /// True when the back key cancels the dialog.
        /// </summary>
        public bool IsCancelable { get; private set; } = true;

        /// <summary>
        /// The focused view of the dialog, or null.
        /// </summary>
        public View CurrentFocus
        {
            get
            {
                return Window.CurrentFocus;
            }
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>
        /// Sets whether the back key cancels the dialog.
        /// </summary>
        public virtual void SetCancelable(bool flag)
        {
            IsCancelable = flag;
        }

        /// <summary>
        /// Makes the view the dialog's content.
        /// </summary>
        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        /// <summary>
        /// The view with the id in the dialog, or null.
        /// </summary>
        public T FindViewById<T>(int id)
            where T : View
        {
            return Window.FindViewById(id) as T;
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public virtual void Show()
        {
            if (IsShowing)
                return;
            OnCreate();
            IsShowing = true;
            AppHost.AddDialog(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        public virtual void Dismiss()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            AppHost.RemoveDialog(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the dialog as cancelled.
        /// </summary>
        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        /// <summary>
        /// Builds the dialog's content before it first shows.
        /// </summary>
        protected virtual void OnCreate()
        {
        }
    }
}
