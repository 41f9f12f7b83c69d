/*
 * A Button that layouts refer to by its registered Java name, and that applies the app typeface
 * read from its layout attributes.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace CyveRo.Mobile.Droid.CustomControls
{
    // Control c# généré en rempacement de
    // jalsario.gmao.mobile.droid.customcontrols.GmButton
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.GmButton")]
    public class GmButton : Button
    {
        /// <summary>
        /// Constructors without an attribute set keep the default typeface, because AssignTypeFace
        /// needs the attributes.
        /// </summary>
        public GmButton(Context cont)
          : base(cont)
        {
        }

        /// <summary>
        /// Runtime path for an existing Java peer, which adds nothing of its own.
        /// </summary>
        public GmButton(IntPtr javaRef, Android.Runtime.JniHandleOwnership handle)
           : base(javaRef, handle)
        {
        }

        public GmButton(Context cont, IAttributeSet attrs)
           : base(cont, attrs)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }

        public GmButton(Context cont, IAttributeSet attrs, int defStyle)
           : base(cont, attrs, defStyle)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }

        public GmButton(Context cont, IAttributeSet attrs, int defStyle, int defStyleRes)
           : base(cont, attrs, defStyle, defStyleRes)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }
    }
}
