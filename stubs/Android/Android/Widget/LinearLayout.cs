// Stand-in for Android.Widget.LinearLayout: places its children in a row or a column.
using System;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// A row or column of children.
    /// </summary>
    public class LinearLayout : ViewGroup
    {
        /// <summary>
        /// Creates the layout in the context.
        /// </summary>
        public LinearLayout(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates the layout from layout attributes (orientation).
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Orientation = XmlAttributeSet.AndroidValue(attrs, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        /// <summary>
        /// Creates the layout from layout attributes and a default style.
        /// </summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java layout.
        /// </summary>
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Row (horizontal) or column (vertical).
        /// </summary>
        public virtual Orientation Orientation { get; set; }

        /// <summary>
        /// Linear layout parameters for a layout element's attributes.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// Full width in a column, content size in a row.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return Orientation == Orientation.Vertical
                ? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
                : new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        /// <summary>
        /// True for linear layout parameters.
        /// </summary>
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is LayoutParams;
        }

        /// <summary>
        /// Linear layout parameters copied from others.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return new LayoutParams(p);
        }

        /// <summary>
        /// Size, margins, weight and gravity of a child.
        /// </summary>
        public new class LayoutParams : MarginLayoutParams
        {
            /// <summary>
            /// Parameters of the size.
            /// </summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }

            /// <summary>
            /// Parameters of the size and weight.
            /// </summary>
            public LayoutParams(int width, int height, float weight)
                : base(width, height)
            {
                Weight = weight;
            }

            /// <summary>
            /// Parameters read from the layout attributes (layout_weight, layout_gravity too).
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
                string weight = XmlAttributeSet.AndroidValue(attrs, "layout_weight");
                if (weight != null)
                    Weight = float.Parse(weight, System.Globalization.CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// A copy of other parameters.
            /// </summary>
            public LayoutParams(ViewGroup.LayoutParams source)
                : base(source)
            {
                if (source is LayoutParams linear)
                {
                    Weight = linear.Weight;
                    Gravity = linear.Gravity;
                }
            }

            /// <summary>
            /// Share of the free room the child gets.
            /// </summary>
            public float Weight { get; set; }

            /// <summary>
            /// Placement of the child in its cell.
            /// </summary>
            public GravityFlags Gravity { get; set; }
        }
    }
}
