// Stand-in for Android.Views.Window: the window of an activity or dialog, with its content and focus.
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Android.Views
{
    /// <summary>
    /// A top-level window: holds the content view tree, the focused view and the keyboard mode.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        /// <summary>Id of the content frame of a window (android.R.id.content).</summary>
        public const int IdAndroidContent = 16908290;

        private FrameLayout decorView;

        /// <summary>
        /// A window of the context.
        /// </summary>
        public Window(Context context)
        {
            Context = context;
        }

        /// <summary>
        /// The context of the window.
        /// </summary>
        public Context Context { get; }

        /// <summary>
        /// Root of the window's views; its content goes in the frame with id IdAndroidContent.
        /// </summary>
        public View DecorView
        {
            get
            {
                if (decorView == null)
                {
                    decorView = new FrameLayout(Context) { Id = IdAndroidContent };
                    decorView.ownWindow = this;
                }
                return decorView;
            }
        }

        /// <summary>
        /// Token that names the window.
        /// </summary>
        public IBinder Token { get; } = new Binder();

        /// <summary>
        /// The focused view, or null.
        /// </summary>
        public View CurrentFocus { get; internal set; }

        /// <summary>
        /// Keyboard mode of the window.
        /// </summary>
        public SoftInput SoftInputMode { get; private set; }

        /// <summary>
        /// Sets the keyboard mode of the window.
        /// </summary>
        public virtual void SetSoftInputMode(SoftInput mode)
        {
            SoftInputMode = mode;
        }

        /// <summary>
        /// Replaces the content of the window.
        /// </summary>
        public virtual void SetContentView(View view)
        {
            ViewGroup content = (ViewGroup)DecorView;
            content.RemoveAllViews();
            CurrentFocus = null;
            if (view != null)
                content.AddView(view);
        }

        /// <summary>
        /// The view with the id in the window, or null.
        /// </summary>
        public View FindViewById(int id)
        {
            return DecorView.FindViewById(id);
        }
    }
}
