// Stand-in for Android.Views.View: a screen element that keeps its state (id, tag, visibility, enabled, focus,
// background, padding, layout parameters, listeners); nothing is drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// A screen element.
    /// </summary>
    public class View : Java.Lang.Object
    {
        /// <summary>Id of a view without id.</summary>
        public const int NoId = -1;

        private Drawable background;
        private int paddingLeft;
        private int paddingTop;
        private int paddingRight;
        private int paddingBottom;

        /// <summary>
        /// Creates a view in the context.
        /// </summary>
        public View(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// Creates a view from layout attributes (id, visibility, enabled, tag, focusable, clickable,
        /// contentDescription).
        /// </summary>
        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
            if (attrs == null)
                return;
            string id = XmlAttributeSet.AndroidValue(attrs, "id");
            if (id != null)
                Id = ResourceTable.ResolveId(id);
            string visibility = XmlAttributeSet.AndroidValue(attrs, "visibility");
            if (visibility != null)
                Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            Enabled = XmlAttributeSet.AndroidBool(attrs, "enabled", true);
            Focusable = XmlAttributeSet.AndroidBool(attrs, "focusable", Focusable);
            Clickable = XmlAttributeSet.AndroidBool(attrs, "clickable", Clickable);
            string tag = XmlAttributeSet.AndroidValue(attrs, "tag");
            if (tag != null)
                Tag = new Java.Lang.String(ResourceTable.Resolve(tag));
            string description = XmlAttributeSet.AndroidValue(attrs, "contentDescription");
            if (description != null)
                ContentDescription = ResourceTable.Resolve(description);
        }

        /// <summary>
        /// Creates a view from layout attributes and a default style.
        /// </summary>
        public View(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates a view from layout attributes and default styles.
        /// </summary>
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : this(context, attrs)
        {
        }

        /// <summary>
        /// Creates the managed peer of a Java view.
        /// </summary>
        protected View(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Context = AppHost.DeviceContext;
        }

        /// <summary>
        /// Raised when the view is clicked.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Raised when the view is long-pressed.
        /// </summary>
        public event EventHandler<LongClickEventArgs> LongClick;

        /// <summary>
        /// The context the view runs in (usually its activity).
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Id of the view (a Resource.Id value), or NoId.
        /// </summary>
        public virtual int Id { get; set; } = NoId;

        /// <summary>
        /// Any object attached to the view.
        /// </summary>
        public virtual Java.Lang.Object Tag { get; set; }

        /// <summary>
        /// Visibility of the view.
        /// </summary>
        public virtual ViewStates Visibility { get; set; }

        /// <summary>
        /// Whether the view reacts to the user.
        /// </summary>
        public virtual bool Enabled { get; set; } = true;

        /// <summary>
        /// Whether the view can take the focus.
        /// </summary>
        public bool Focusable { get; set; }

        /// <summary>
        /// Whether the view reacts to clicks.
        /// </summary>
        public virtual bool Clickable { get; set; }

        /// <summary>
        /// Activated state (used for highlighted items and buttons).
        /// </summary>
        public virtual bool Activated { get; set; }

        /// <summary>
        /// Selected state (e.g. the current tab).
        /// </summary>
        public virtual bool Selected { get; set; }

        /// <summary>
        /// Text read out for the view.
        /// </summary>
        public string ContentDescription { get; set; }

        /// <summary>
        /// Background of the view.
        /// </summary>
        public virtual Drawable Background
        {
            get
            {
                return background;
            }
            set
            {
                SetBackgroundDrawable(value);
            }
        }

        /// <summary>
        /// Layout parameters given by the parent.
        /// </summary>
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        /// <summary>
        /// Left padding in pixels.
        /// </summary>
        public virtual int PaddingLeft
        {
            get
            {
                return paddingLeft;
            }
        }

        /// <summary>
        /// Top padding in pixels.
        /// </summary>
        public virtual int PaddingTop
        {
            get
            {
                return paddingTop;
            }
        }

        /// <summary>
        /// Right padding in pixels.
        /// </summary>
        public virtual int PaddingRight
        {
            get
            {
                return paddingRight;
            }
        }

        /// <summary>
        /// Bottom padding in pixels.
        /// </summary>
        public virtual int PaddingBottom
        {
            get
            {
                return paddingBottom;
            }
        }

        /// <summary>
        /// The view group that holds the view, or null.
        /// </summary>
        public IViewParent Parent { get; internal set; }

        /// <summary>
        /// Topmost view of the tree the view is in.
        /// </summary>
        public View RootView
        {
            get
            {
                View view = this;
                while (view.Parent is View parent)
                    view = parent;
                return view;
            }
        }

        /// <summary>
        /// The window whose content the view is part of, or null.
        /// </summary>
        internal Window AttachedWindow
        {
            get
            {
                return RootView.ownWindow;
            }
        }

        internal Window ownWindow;

        /// <summary>
        /// True when the view is in a window's content.
        /// </summary>
        public bool IsAttachedToWindow
        {
            get
            {
                return AttachedWindow != null;
            }
        }

        /// <summary>
        /// Token of the window the view is in, or null.
        /// </summary>
        public virtual IBinder WindowToken
        {
            get
            {
                return AttachedWindow?.Token;
            }
        }

        /// <summary>
        /// True when the view has the focus of its window.
        /// </summary>
        public bool IsFocused
        {
            get
            {
                return AttachedWindow?.CurrentFocus == this;
            }
        }

        /// <summary>
        /// The resources of the view's context.
        /// </summary>
        public virtual Resources Resources
        {
            get
            {
                return Context.Resources;
            }
        }

        /// <summary>
        /// The animation running on the view, or null.
        /// </summary>
        public Animations.Animation Animation { get; private set; }

        /// <summary>
        /// Left edge relative to the parent, in pixels (views are not laid out here: 0 unless set by Layout).
        /// </summary>
        public int Left { get; set; }

        /// <summary>
        /// Top edge relative to the parent, in pixels.
        /// </summary>
        public int Top { get; set; }

        /// <summary>
        /// Right edge relative to the parent, in pixels.
        /// </summary>
        public int Right { get; set; }

        /// <summary>
        /// Bottom edge relative to the parent, in pixels.
        /// </summary>
        public int Bottom { get; set; }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int Width
        {
            get
            {
                return Right - Left;
            }
        }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int Height
        {
            get
            {
                return Bottom - Top;
            }
        }

        /// <summary>
        /// True when the view and all its parents are visible.
        /// </summary>
        public bool IsShown
        {
            get
            {
                View view = this;
                while (view != null)
                {
                    if (view.Visibility != ViewStates.Visible)
                        return false;
                    view = view.Parent as View;
                }
                return true;
            }
        }

        /// <summary>
        /// True when something listens to clicks.
        /// </summary>
        public bool HasOnClickListeners
        {
            get
            {
                return Click != null;
            }
        }

        /// <summary>
        /// Places the view in its parent.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
        }

        /// <summary>
        /// Asks for the view to be measured and placed again (nothing is laid out on the stand-in device).
        /// </summary>
        public virtual void RequestLayout()
        {
        }

        /// <summary>
        /// Sets the background.
        /// </summary>
        public virtual void SetBackgroundDrawable(Drawable drawable)
        {
            background = drawable;
        }

        /// <summary>
        /// Sets a plain colour background.
        /// </summary>
        public virtual void SetBackgroundColor(Color color)
        {
            SetBackgroundDrawable(new ColorDrawable(color));
        }

        /// <summary>
        /// Sets the background from a drawable resource (0 removes it).
        /// </summary>
        public virtual void SetBackgroundResource(int resid)
        {
            SetBackgroundDrawable(resid == 0 ? null : Resources.GetDrawable(resid));
        }

        /// <summary>
        /// Sets the padding in pixels.
        /// </summary>
        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            paddingLeft = left;
            paddingTop = top;
            paddingRight = right;
            paddingBottom = bottom;
        }

        /// <summary>
        /// The view with the id: this one or one of its descendants; null when there is none.
        /// </summary>
        public View FindViewById(int id)
        {
            return id == NoId ? null : FindViewTraversal(id);
        }

        /// <summary>
        /// The view with the id, as T (null when there is none or it is no T).
        /// </summary>
        public T FindViewById<T>(int id)
            where T : View
        {
            return FindViewById(id) as T;
        }

        /// <summary>
        /// Searches the view's tree for the id.
        /// </summary>
        protected virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>
        /// Clicks the view: raises Click; true when a listener handled it.
        /// </summary>
        public virtual bool PerformClick()
        {
            EventHandler handler = Click;
            if (handler == null)
                return false;
            handler(this, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Long-presses the view: raises LongClick; true when a listener handled it.
        /// </summary>
        public virtual bool PerformLongClick()
        {
            EventHandler<LongClickEventArgs> handler = LongClick;
            if (handler == null)
                return false;
            LongClickEventArgs args = new LongClickEventArgs(true);
            handler(this, args);
            return args.Handled;
        }

        /// <summary>
        /// Gives the view the focus of its window; false when it cannot take it.
        /// </summary>
        public bool RequestFocus()
        {
            Window window = AttachedWindow;
            if (window == null || !Focusable || !IsShown)
                return false;
            window.CurrentFocus = this;
            return true;
        }

        /// <summary>
        /// Takes the focus away from the view.
        /// </summary>
        public virtual void ClearFocus()
        {
            Window window = AttachedWindow;
            if (window != null && window.CurrentFocus == this)
                window.CurrentFocus = null;
        }

        /// <summary>
        /// Starts the animation on the view.
        /// </summary>
        public virtual void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
            animation?.Start();
        }

        /// <summary>
        /// Stops the view's animation.
        /// </summary>
        public virtual void ClearAnimation()
        {
            Animation?.Cancel();
            Animation = null;
        }

        /// <summary>
        /// Runs the action on the UI thread.
        /// </summary>
        public bool Post(Action action)
        {
            return new Handler(Looper.MainLooper).Post(action);
        }

        /// <summary>
        /// Arguments of a long press.
        /// </summary>
        public class LongClickEventArgs : EventArgs
        {
            /// <summary>
            /// Creates the arguments.
            /// </summary>
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            /// <summary>
            /// Whether a listener handled the press.
            /// </summary>
            public bool Handled { get; set; }
        }
    }
}
