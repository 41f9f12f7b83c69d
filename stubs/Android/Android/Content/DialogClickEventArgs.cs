// Stand-in for Android.Content.DialogClickEventArgs: which button or item of a dialog was clicked.
using System;

namespace Android.Content
{
    /// <summary>
    /// A click in a dialog.
    /// </summary>
    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments of a click.
        /// </summary>
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        /// <summary>
        /// The button (DialogButtonType) or the index of the item clicked.
        /// </summary>
        public int Which { get; }
    }
}
