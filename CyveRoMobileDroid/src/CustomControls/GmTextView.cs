/*
 * Base text view for the app's custom labels, including the bubble and download views, that
 * applies a typeface from layout attributes when inflated.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace CyveRo.Mobile.Droid.CustomControls
{
    // Control c# généré en rempacement de
    // jalsario.gmao.mobile.droid.customcontrols.GmTextView
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.GmTextView")]
    public class GmTextView : TextView
    {
        public GmTextView(Context cont)
           : base(cont)
        {
        }

        public GmTextView(IntPtr javaRef, Android.Runtime.JniHandleOwnership handle)
           : base(javaRef, handle)
        {
        }

        /// <summary>
        /// Only the constructors that take attributes apply the typeface. Subclasses built from a
        /// context alone, or from a Java reference, keep the default font.
        /// </summary>
        public GmTextView(Context cont, IAttributeSet attrs)
           : base(cont, attrs)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }

        public GmTextView(Context cont, IAttributeSet attrs, int defStyle)
           : base(cont, attrs, defStyle)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }
    }
}
