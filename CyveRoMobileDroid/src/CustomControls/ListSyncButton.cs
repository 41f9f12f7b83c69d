/*
 * GmButton that shows a sync status icon on the left of its text. SyncColored true shows
 * list_sync_complete, and false shows list_sync_error. Each assignment clears the top, right and
 * bottom compound drawables by passing 0.
 */
using System;
using Android.Content;
using Android.Util;
using CyveRo.Mobile.Droid;

namespace CyveRo.Mobile.Droid.CustomControls
{
    [global::Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.ListSyncButton")]
    public class ListSyncButton : GmButton
    {
        /// <summary>
        /// Defaults to false, but no icon is set until the property is first assigned. A newly
        /// created button therefore shows neither icon.
        /// </summary>
        private bool syncColored;
        public ListSyncButton(Context cont) : base(cont)
        {
        }

        public ListSyncButton(IntPtr javaRef, Android.Runtime.JniHandleOwnership handle) : base(javaRef, handle)
        {
        }

        public ListSyncButton(Context cont, IAttributeSet attrs) : base(cont, attrs)
        {
        }

        public ListSyncButton(Context cont, IAttributeSet attrs, int defStyle) : base(cont, attrs, defStyle)
        {
        }

        public ListSyncButton(Context cont, IAttributeSet attrs, int defStyle, int defStyleRes) : base(cont, attrs, defStyle, defStyleRes)
        {
        }

        public bool SyncColored
        {
            get { return syncColored; }
            // Assigning the same value again re-applies the same drawable.
            set
            {
                syncColored = value;
                if (syncColored)
                {
                    this.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.list_sync_complete, 0, 0, 0);
                }
                else
                {
                    this.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.list_sync_error, 0, 0, 0);
                }
            }
        }
    }
}
