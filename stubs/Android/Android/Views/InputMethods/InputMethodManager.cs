// Stand-in for Android.Views.InputMethods.InputMethodManager: the on-screen keyboard (shown or hidden, for
// which view).
using Android.OS;

namespace Android.Views.InputMethods
{
    /// <summary>
    /// Shows and hides the keyboard.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// True while the keyboard is shown.
        /// </summary>
        public bool IsKeyboardShown { get; private set; }

        /// <summary>
        /// The view typing goes to while the keyboard is shown, or null.
        /// </summary>
        public View ServedView { get; private set; }

        /// <summary>
        /// Shows the keyboard for the view; false when the view is in no window.
        /// </summary>
        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (view == null || !view.IsAttachedToWindow)
                return false;
            IsKeyboardShown = true;
            ServedView = view;
            return true;
        }

        /// <summary>
        /// Hides the keyboard of the window; false when it was not shown for it.
        /// </summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            if (!IsKeyboardShown || windowToken == null || ServedView?.WindowToken != windowToken)
                return false;
            IsKeyboardShown = false;
            ServedView = null;
            return true;
        }

        /// <summary>
        /// Shows the keyboard when hidden, hides it when shown.
        /// </summary>
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags)
        {
            IsKeyboardShown = !IsKeyboardShown;
            if (!IsKeyboardShown)
                ServedView = null;
        }
    }
}
