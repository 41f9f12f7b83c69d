/*
 * Renders a list of strings into a LinearLayout as a stepped chain of rows. The first string
 * becomes a plain text row. Each later string becomes a horizontal row with a right-arrow image
 * followed by its text. The layout is emptied and rebuilt every time a value is set.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;
using System.Collections.Generic;
using CyveRo.Mobile.Droid.Helpers;

namespace CyveRo.Mobile.Droid.CustomBindings
{
    public class ListToTreeBinding : MvxAndroidTargetBinding<LinearLayout, IList<string>>
    {
        public ListToTreeBinding(LinearLayout target) : base(target)
        {
        }

        protected override void SetValueImpl(LinearLayout layout, IList<string> list)
        {
            // Clearing first keeps repeated updates from stacking rows from the old list.
            layout.RemoveAllViews();
            // The arrow's left padding grows by 10 for each row after the first. With three
            // strings, the first text gets 5, then the arrows get 15 and 25, which gives the
            // indented tree look.
            var paddingval = 5;
            bool IsFirstrow = true;
            foreach (var str in list)
            {
                var linearLayout = new LinearLayout(layout.Context);
                linearLayout.Orientation = Orientation.Horizontal;
                // -2 is ViewGroup.LayoutParams.WrapContent, so each row wraps its content in both
                // directions.
                linearLayout.LayoutParameters = new ViewGroup.LayoutParams(-2, -2);
                if (IsFirstrow)
                {
                    var txView = new TextView(layout.Context);
                    txView.Text = str;
                    txView.LayoutParameters = new ViewGroup.LayoutParams(-2, -2);
                    txView.SetPadding(paddingval, 5, 5, 5);
                    txView.Typeface = UIHelper.BodyFont;
                    txView.TextSize = 15;
                    linearLayout.AddView(txView);
                    IsFirstrow = false;
                }
                else
                {
                    var imgView = new ImageView(layout.Context);
                    imgView.SetImageResource(Resource.Drawable.arrow_right);
                    paddingval += 10;
                    imgView.SetPadding(paddingval, 5, 5, 5);
                    imgView.LayoutParameters = new ViewGroup.LayoutParams(-2, -2);

                    var txView = new TextView(layout.Context);
                    txView.Text = str;
                    txView.LayoutParameters = new ViewGroup.LayoutParams(-2, -2);
                    // The text after an arrow has no left padding, so the indent comes only from
                    // the arrow.
                    txView.SetPadding(0, 5, 5, 5);
                    txView.Typeface = UIHelper.BodyFont;
                    txView.TextSize = 15;
                    linearLayout.AddView(imgView);
                    linearLayout.AddView(txView);
                }

                layout.AddView(linearLayout);
            }
        }
    }
}
