// Stand-in for AndroidX.Core.Content.ContextCompat: context helpers working on every API level.
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;

namespace AndroidX.Core.Content
{
    /// <summary>
    /// Context helpers.
    /// </summary>
    public class ContextCompat : Java.Lang.Object
    {
        /// <summary>
        /// A colour resource as an ARGB int.
        /// </summary>
        public static int GetColor(Context context, int id)
        {
            return context.Resources.GetColor(id).ToArgb();
        }

        /// <summary>
        /// A drawable resource.
        /// </summary>
        public static Drawable GetDrawable(Context context, int id)
        {
            return context.Resources.GetDrawable(id);
        }

        /// <summary>
        /// Whether the app holds the permission.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return context.CheckSelfPermission(permission);
        }
    }
}
