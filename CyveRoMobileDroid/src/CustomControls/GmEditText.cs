/*
 * EditText that takes its font from the GmTextView fontName attribute when it is inflated from
 * XML. IsEditable acts as a single switch for Focusable and Clickable.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace CyveRo.Mobile.Droid.CustomControls
{
    [global::Android.Runtime.Register("GmEditText")]
    public class GmEditText : EditText
    {
        /// <summary>
        /// Constructors without attributes skip AssignTypeFace and keep the platform font.
        /// </summary>
        public GmEditText(Context cont) : base(cont)
        {
        }

        public GmEditText(IntPtr javaRef, Android.Runtime.JniHandleOwnership handle) : base(javaRef, handle)
        {
        }

        public GmEditText(Context cont, IAttributeSet attrs) : base(cont, attrs)
        {
            this.AssignTypeFace(cont, attrs);
        }

        public GmEditText(Context cont, IAttributeSet attrs, int defStyle) : base(cont, attrs, defStyle)
        {
            this.AssignTypeFace(cont, attrs);
        }

        public GmEditText(Context cont, IAttributeSet attrs, int defStyle, int defStyleRes) : base(cont, attrs, defStyle, defStyleRes)
        {
            this.AssignTypeFace(cont, attrs);
        }

        public bool IsEditable
        {
            // Reads true only when both flags are set. Clearing either one anywhere else makes it
            // report false.
            get { return this.Focusable && this.Clickable; }
            set
            {
                this.Focusable = value;
                this.Clickable = value;
            }
        }
    }
}
