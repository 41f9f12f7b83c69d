// Stand-in for Android.Widget.Toast: a short message; the device records each shown text in Toast.Shown.
using System.Collections.Generic;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// A short message shown over the app.
    /// </summary>
    public class Toast : Java.Lang.Object
    {
        private static readonly List<string> shown = new List<string>();

        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        /// <summary>
        /// Texts of the toasts shown so far, in order.
        /// </summary>
        public static IReadOnlyList<string> Shown
        {
            get
            {
                lock (shown)
                {
                    return shown.ToArray();
                }
            }
        }

        /// <summary>
        /// The message.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// How long it shows.
        /// </summary>
        public ToastLength Duration { get; }

        /// <summary>
        /// A toast of the text.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        /// <summary>
        /// Shows the toast.
        /// </summary>
        public virtual void Show()
        {
            lock (shown)
            {
                shown.Add(Text);
            }
        }
    }
}
