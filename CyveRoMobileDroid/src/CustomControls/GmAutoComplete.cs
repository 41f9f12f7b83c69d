/*
 * An MvvmCross auto-complete text field that applies the app's typeface from layout attributes and
 * keeps its padding when its background changes. When it is inflated with only a context and
 * attributes, it builds a GmFilteringAdapter on the same context and hands it to the base control
 * as its adapter.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using ACT = Android.Content;
using ADT = Android.Database;
using AG = Android.Graphics;
using AGD = Android.Graphics.Drawables;
using AN = Android.Net;
using AppClient = AndroidX.AppCompat.Widget;
using AR = Android.Renderscripts;
using AT = Android.Text;
using AV = Android.Views;
using AW = Android.Widget;
using JL = Java.Lang;
using JU = Java.Util;
using CyveRo.Mobile.Droid.Adapters;
using MvvmCross.Platforms.Android.Binding.Views;

namespace CyveRo.Mobile.Droid.CustomControls
{
    [Register("GmAutoComplete")]
    public class GmAutoComplete : MvxAutoCompleteTextView
    {
        /// <summary>
        /// Used when the runtime wraps an existing Java instance. No typeface is applied on this
        /// path.
        /// </summary>
        public GmAutoComplete(IntPtr javaRef, JniHandleOwnership handle)
            : base(javaRef, handle)
        {
        }

        public GmAutoComplete(Context cont, IAttributeSet attrs)
            : this(cont, attrs, new GmFilteringAdapter(cont))
        {
        }

        public GmAutoComplete(Context cont, IAttributeSet attrs, GmFilteringAdapter adapter)
            : base(cont, attrs, adapter)
        {
            CustomControlsExtension.AssignTypeFace(this, cont, attrs);
        }

        public override Drawable? Background
        {
            get
            {
                return base.Background;
            }
            // Setting a background drawable can replace the view's padding with the drawable's
            // own. The four padding values are read first and written back afterwards, so the
            // padding set in the layout survives.
            set
            {
                int paddingTop = PaddingTop;
                int paddingLeft = PaddingLeft;
                int paddingRight = PaddingRight;
                int paddingBottom = PaddingBottom;
                base.Background = value;
                SetPadding(paddingLeft, paddingTop, paddingRight, paddingBottom);
            }
        }
    }
}
