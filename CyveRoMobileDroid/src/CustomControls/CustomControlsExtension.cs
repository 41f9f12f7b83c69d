/*
 * Chooses a TextView font by name. The XML-attribute overload reads the GmTextView fontName
 * attribute and passes it to the string overload. The string overload maps body/opensansreg,
 * header/montserrat and bodybold/opensansbold to the matching UIHelper fonts.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using CyveRo.Mobile.Droid.Helpers;

namespace CyveRo.Mobile.Droid.CustomControls
{
    public static class CustomControlsExtension
    {
        public static void AssignTypeFace(this TextView tv, Context ctx, IAttributeSet attrs)
        {
            var a = ctx.ObtainStyledAttributes(attrs, Resource.Styleable.GmTextView);
            if (a != null)
            {
                // A missing attribute becomes an empty string, which ends in the default body
                // font.
                var fontName = a.GetString(Resource.Styleable.GmTextView_fontName) ?? string.Empty;

                tv.AssignTypeFace(fontName);
                // The TypedArray is released right after its one value is read.
                a.Recycle();
            }
        }

        public static void AssignTypeFace(this TextView tv, string typeName)
        {
            // Matching is case-insensitive through ToLower. Any unmatched name gets BodyFont, the
            // same as "body".
            var name = typeName.ToLower();
            if (name == "body" || name == "opensansreg")
            {
                tv.Typeface = UIHelper.BodyFont;
                
            }
            else if (name == "header" || name == "montserrat")
            {
                tv.Typeface = UIHelper.HeaderFont;
            }
            else if (name == "bodybold" || name == "opensansbold")
            {
                tv.Typeface = UIHelper.BodyBoldFont;
            }
            else
            {
                tv.Typeface = UIHelper.BodyFont;
            }
        }
    }
}
