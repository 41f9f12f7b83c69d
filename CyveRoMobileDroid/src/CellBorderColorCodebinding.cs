/*
 * Binds a hex color string to a view's background: a rectangle filled with that color, with a
 * narrow strip in the fixed priority color along its right edge. Each new bound value replaces the
 * whole background.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Core.UIHelper;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Plugin.Color;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace CyveRo.Mobile.Droid
{
    public class CellBorderColorCodeBinding : MvxAndroidTargetBinding<View, string>
    {
        public CellBorderColorCodeBinding(View target) : base(target)
        {
        }

        protected override void SetValueImpl(View target, string colorCode)
        {
            Color color = MvxHexParser.ColorFromHexString(colorCode).ToNativeColor();

            GradientDrawable drawableCell = new GradientDrawable();
            drawableCell.SetColor((int)color);
            drawableCell.SetShape(ShapeType.Rectangle);

            GradientDrawable drawablePriority = new GradientDrawable();
            drawablePriority.SetColor((int)ColorHelper.CellPriorityMask.ToNativeColor());

            // 3 dp in pixels, truncated by the cast; at density 2.0 this gives 6.
            int border = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 3f, target.Resources.DisplayMetrics); // Turn dp into pixels

            LayerDrawable mask = new LayerDrawable(new Drawable[] { drawableCell, drawablePriority });
            // Index 1 is the priority strip (index 0 fills the view); right gravity plus the width
            // below pins it to the right edge.
            mask.SetLayerGravity(1, GravityFlags.Right);
            mask.SetLayerWidth(1, border);

            target.Background = mask;
        }
    }
}
