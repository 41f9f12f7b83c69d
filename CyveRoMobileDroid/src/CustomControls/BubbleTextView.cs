/*
 * Shows a notification count on a styled text view and hides the view when there is nothing to
 * count. Its only state is the number, and each assignment to NotifNumber derives both the text
 * and the visibility from it.
 */
using System;
using System.Globalization;
using Android.Content;
using Android.Util;
using Android.Views;

namespace CyveRo.Mobile.Droid.CustomControls
{
    // Control c# généré en rempacement de
    // com.mvvmcross.plugin.ListViewPlugin.BubleTextView
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.BubbleTextView")]
    public sealed class BubbleTextView : GmTextView
    {
        private int notifNumber;

        public BubbleTextView(Context cont)
            : base(cont)
        {
        }

        public BubbleTextView(IntPtr javaRef, Android.Runtime.JniHandleOwnership handle)
            : base(javaRef, handle)
        {
        }

        public BubbleTextView(Context cont, IAttributeSet attrs)
            : base(cont, attrs)
        {
        }

        public BubbleTextView(Context cont, IAttributeSet attrs, int defStyle)
            : base(cont, attrs, defStyle)
        {
        }

        /// <summary>
        /// A positive value shows its digits formatted with the current culture, so 3 shows "3".
        /// Zero or a negative value sets Gone, which also frees the view's layout space, and clears
        /// the text.
        /// </summary>
        public int NotifNumber
        {
            get
            {
                return notifNumber;
            }
            set
            {
                notifNumber = value;
                if (notifNumber > 0)
                {
                    Visibility = ViewStates.Visible;
                    Text = notifNumber.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    Visibility = ViewStates.Gone;
                    Text = string.Empty;
                }
            }
        }
    }
}
