// Stand-in for Android.Views.ViewGroup: a view that holds child views with their layout parameters.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// A view holding other views.
    /// </summary>
    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        /// <summary>
        /// Creates a group in the context.
        /// </summary>
        protected ViewGroup(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a group from layout attributes.
        /// </summary>
        protected ViewGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates a group from layout attributes and a default style.
        /// </summary>
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view group.
        /// </summary>
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Number of children.
        /// </summary>
        public virtual int ChildCount
        {
            get
            {
                return children.Count;
            }
        }

        IViewParent IViewParent.Parent
        {
            get
            {
                return Parent;
            }
        }

        /// <summary>
        /// The child at the index, or null.
        /// </summary>
        public virtual View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        /// <summary>
        /// Position of the child, or -1.
        /// </summary>
        public virtual int IndexOfChild(View child)
        {
            return children.IndexOf(child);
        }

        /// <summary>
        /// Adds the child at the end.
        /// </summary>
        public virtual void AddView(View child)
        {
            AddView(child, -1);
        }

        /// <summary>
        /// Adds the child at the index (-1: at the end).
        /// </summary>
        public virtual void AddView(View child, int index)
        {
            AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());
        }

        /// <summary>
        /// Adds the child at the end with the layout parameters.
        /// </summary>
        public virtual void AddView(View child, LayoutParams @params)
        {
            AddView(child, -1, @params);
        }

        /// <summary>
        /// Adds the child at the end with the size.
        /// </summary>
        public virtual void AddView(View child, int width, int height)
        {
            LayoutParams @params = GenerateDefaultLayoutParams();
            @params.Width = width;
            @params.Height = height;
            AddView(child, -1, @params);
        }

        /// <summary>
        /// Adds the child at the index (-1: at the end) with the layout parameters, converted to the kind this
        /// group uses.
        /// </summary>
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
            if (!CheckLayoutParams(@params))
                @params = GenerateLayoutParams(@params);
            child.LayoutParameters = @params;
            child.Parent = this;
            if (index < 0 || index > children.Count)
                children.Add(child);
            else
                children.Insert(index, child);
        }

        /// <summary>
        /// Removes the child.
        /// </summary>
        public virtual void RemoveView(View view)
        {
            int index = children.IndexOf(view);
            if (index >= 0)
                RemoveViewAt(index);
        }

        /// <summary>
        /// Removes the child at the index.
        /// </summary>
        public virtual void RemoveViewAt(int index)
        {
            View child = children[index];
            child.ClearFocus();
            children.RemoveAt(index);
            child.Parent = null;
        }

        /// <summary>
        /// Removes every child.
        /// </summary>
        public virtual void RemoveAllViews()
        {
            while (children.Count > 0)
                RemoveViewAt(children.Count - 1);
        }

        /// <summary>
        /// Layout parameters for a layout element's attributes (layout_width, layout_height, margins).
        /// </summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new MarginLayoutParams(Context, attrs);
        }

        /// <summary>
        /// Layout parameters for a child added without any.
        /// </summary>
        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        /// <summary>
        /// True when the parameters are of the kind this group uses.
        /// </summary>
        protected virtual bool CheckLayoutParams(LayoutParams p)
        {
            return p != null;
        }

        /// <summary>
        /// Converts parameters to the kind this group uses.
        /// </summary>
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p)
        {
            return p;
        }

        /// <summary>
        /// Searches this view and its descendants for the id.
        /// </summary>
        protected override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (View child in children.ToArray())
            {
                View found = child.FindViewById(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// How a child wants to be sized.
        /// </summary>
        public class LayoutParams : Java.Lang.Object
        {
            /// <summary>As big as the parent.</summary>
            public const int MatchParent = -1;

            /// <summary>As big as the parent (older name).</summary>
            public const int FillParent = -1;

            /// <summary>As big as the content.</summary>
            public const int WrapContent = -2;

            /// <summary>
            /// Parameters of the size.
            /// </summary>
            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            /// <summary>
            /// Parameters read from layout_width and layout_height.
            /// </summary>
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                Width = XmlAttributeSet.Size(c, XmlAttributeSet.AndroidValue(attrs, "layout_width"));
                Height = XmlAttributeSet.Size(c, XmlAttributeSet.AndroidValue(attrs, "layout_height"));
            }

            /// <summary>
            /// A copy of the size of other parameters.
            /// </summary>
            public LayoutParams(LayoutParams source)
            {
                Width = source.Width;
                Height = source.Height;
            }

            /// <summary>
            /// Width: pixels, MatchParent or WrapContent.
            /// </summary>
            public int Width { get; set; }

            /// <summary>
            /// Height: pixels, MatchParent or WrapContent.
            /// </summary>
            public int Height { get; set; }
        }

        /// <summary>
        /// Size and margins of a child.
        /// </summary>
        public class MarginLayoutParams : LayoutParams
        {
            /// <summary>
            /// Parameters of the size, without margins.
            /// </summary>
            public MarginLayoutParams(int width, int height)
                : base(width, height)
            {
            }

            /// <summary>
            /// Parameters read from the layout attributes.
            /// </summary>
            public MarginLayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
                int margin = XmlAttributeSet.Size(c, XmlAttributeSet.AndroidValue(attrs, "layout_margin"), 0);
                LeftMargin = XmlAttributeSet.Size(c, XmlAttributeSet.AndroidValue(attrs, "layout_marginLeft"), margin);
                TopMargin = XmlAttributeSet.Size(c, XmlAttributeSet.AndroidValue(attrs, "layout_marginTop"), margin);
                RightMargin = XmlAttributeSet.Size(c, XmlAttributeSet.AndroidValue(attrs, "layout_marginRight"), margin);
                BottomMargin = XmlAttributeSet.Size(c, XmlAttributeSet.AndroidValue(attrs, "layout_marginBottom"), margin);
            }

            /// <summary>
            /// A copy of other parameters (margins too when they have some).
            /// </summary>
            public MarginLayoutParams(LayoutParams source)
                : base(source)
            {
                if (source is MarginLayoutParams margins)
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
            }

            /// <summary>Left margin in pixels.</summary>
            public int LeftMargin { get; set; }

            /// <summary>Top margin in pixels.</summary>
            public int TopMargin { get; set; }

            /// <summary>Right margin in pixels.</summary>
            public int RightMargin { get; set; }

            /// <summary>Bottom margin in pixels.</summary>
            public int BottomMargin { get; set; }

            /// <summary>
            /// Sets the four margins in pixels.
            /// </summary>
            public virtual void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
