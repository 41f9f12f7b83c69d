// Stand-in for Android.Content.IDialogInterface: a dialog as seen by its listeners.
namespace Android.Content
{
    /// <summary>
    /// A dialog that can be closed.
    /// </summary>
    public interface IDialogInterface
    {
        /// <summary>
        /// Closes the dialog as cancelled.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        void Dismiss();
    }
}
