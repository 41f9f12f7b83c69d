/*
 * Reads colours and drawables from Android resources, either through a given context or through
 * the application context. The context-free overloads resolve that context from MvvmCross on every
 * call, so they need IMvxAndroidGlobals to be registered first.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.Core.Content;
using MvvmCross;
using MvvmCross.Platforms.Android;

namespace CyveRo.Mobile.Droid.Helpers
{
    public static class ResourceHelper
    {
        private static Context AppContext => Mvx.IoCProvider.Resolve<IMvxAndroidGlobals>().ApplicationContext;

        public static Color GetColor(int resourceId)
        {
            return GetColor(AppContext, resourceId);
        }

        public static Color GetColor(Context context, int resourceId)
        {
            // ContextCompat returns a packed int colour, which is wrapped here in a Color struct.
            return new Color(ContextCompat.GetColor(context, resourceId));
        }

        public static Drawable GetDrawable(int resourceId)
        {
            return GetDrawable(AppContext, resourceId);
        }

        public static Drawable GetDrawable(Context context, int resourceId)
        {
            return ContextCompat.GetDrawable(context, resourceId);
        }
    }
}
