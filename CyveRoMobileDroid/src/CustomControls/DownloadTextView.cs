/*
 * Shows a downloaded file's state by restyling its text. Each assignment to DFState stores the
 * value and then reapplies the font and colour through UpdateFontAndColor. Fonts come cached from
 * UIHelper, and colours come from app resources through ResourceHelper, using this view's own
 * context.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using CyveRo.Mobile.Core.ViewModels.Common;
using CyveRo.Mobile.Droid.Helpers;

namespace CyveRo.Mobile.Droid.CustomControls
{
    // Control c# généré en rempacement de
    // com.mvvmcross.plugin.ListViewPlugin.BubleTextView
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.DownloadTextView")]
    public sealed class DownloadTextView : GmTextView
    {
        /// <summary>
        /// Backing value for DFState. Until the setter runs it holds the enum's zero value, and no
        /// state styling has been applied.
        /// </summary>
        private DownloadedFileState dfState;

        public DownloadTextView(Context cont)
            : base(cont)
        {
        }

        public DownloadTextView(IntPtr javaRef, Android.Runtime.JniHandleOwnership handle)
            : base(javaRef, handle)
        {
        }

        public DownloadTextView(Context cont, IAttributeSet attrs)
            : base(cont, attrs)
        {
        }

        public DownloadTextView(Context cont, IAttributeSet attrs, int defStyle)
            : base(cont, attrs, defStyle)
        {
        }

        public DownloadedFileState DFState
        {
            get
            {
                return dfState;
            }
            set
            {
                dfState = value;
                // Runs on every set, even when the value has not changed, so assigning the same
                // state again reapplies the style.
                UpdateFontAndColor();
            }
        }

        /// <summary>
        /// Sets the font and colour of the state.
        /// </summary>
        private void UpdateFontAndColor()
        {
            // A state outside the three cases matches no branch, so the view keeps whatever font
            // and colour it already had.
            switch (dfState)
            {
                // ToDownload and Downloading share the bold red style; Downloaded uses the regular
                // font in green.
                case DownloadedFileState.ToDownload:
                case DownloadedFileState.Downloading:
                    Typeface = UIHelper.BodyBoldFont;
                    SetTextColor(ResourceHelper.GetColor(Context, Resource.Color.red1_material));
                    break;
                case DownloadedFileState.Downloaded:
                    Typeface = UIHelper.BodyFont;
                    SetTextColor(ResourceHelper.GetColor(Context, Resource.Color.green1_material));
                    break;
            }
        }
    }
}
