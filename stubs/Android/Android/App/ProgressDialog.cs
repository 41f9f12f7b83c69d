// Stand-in for Android.App.ProgressDialog: a dialog showing a message and progress.
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// A progress dialog.
    /// </summary>
    public class ProgressDialog : AlertDialog
    {
        /// <summary>
        /// A progress dialog of the context.
        /// </summary>
        public ProgressDialog(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Look of the dialog.
        /// </summary>
        public ProgressDialogStyle Style { get; private set; }

        /// <summary>
        /// True when the progress has no value.
        /// </summary>
        public virtual bool Indeterminate { get; set; }

        /// <summary>
        /// Current progress.
        /// </summary>
        public virtual int Progress { get; set; }

        /// <summary>
        /// Upper end of the progress.
        /// </summary>
        public virtual int Max { get; set; } = 100;

        /// <summary>
        /// Sets the look of the dialog.
        /// </summary>
        public virtual void SetProgressStyle(ProgressDialogStyle style)
        {
            Style = style;
        }
    }
}
