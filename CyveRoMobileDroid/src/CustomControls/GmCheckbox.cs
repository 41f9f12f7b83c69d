/*
 * A CheckBox registered under a Java class name for layout inflation, whose label takes the
 * typeface chosen in the layout attributes.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace CyveRo.Mobile.Droid.CustomControls
{
    // Control c# généré en rempacement de
    // jalsario.gmao.mobile.droid.customcontrols.GmCheckbox
    [Android.Runtime.Register("jalsario.gmao.mobile.droid.customcontrols.GmCheckbox")]
    public class GmCheckbox : CheckBox
    {
        /// <summary>
        /// Built from code with only a context, so there are no attributes and the typeface stays
        /// the platform default.
        /// </summary>
        public GmCheckbox(Context cont)
          : base(cont)
        {
        }

        public GmCheckbox(IntPtr javaRef, Android.Runtime.JniHandleOwnership handle)
           : base(javaRef, handle)
        {
        }

        /// <summary>
        /// Every constructor that takes attributes passes that attribute set to AssignTypeFace once
        /// the base control is initialised, whatever style arguments were given.
        /// </summary>
        public GmCheckbox(Context cont, IAttributeSet attrs)
           : base(cont, attrs)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }

        public GmCheckbox(Context cont, IAttributeSet attrs, int defStyle)
           : base(cont, attrs, defStyle)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }

        public GmCheckbox(Context cont, IAttributeSet attrs, int defStyle, int defStyleRes)
           : base(cont, attrs, defStyle, defStyleRes)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }
    }
}
