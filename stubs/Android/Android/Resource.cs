// Stand-in for Android.Resource: the ids of the system's own resources that the app uses.
namespace Android
{
    /// <summary>
    /// Resources of the Android system.
    /// </summary>
    public sealed class Resource : Java.Lang.Object
    {
        /// <summary>
        /// System view ids.
        /// </summary>
        public sealed class Id : Java.Lang.Object
        {
            /// <summary>The text view of the system's simple list items.</summary>
            public const int Text1 = 16908308;

            /// <summary>The up/home button of the action bar.</summary>
            public const int Home = 16908332;
        }

        /// <summary>
        /// System layouts.
        /// </summary>
        public sealed class Layout : Java.Lang.Object
        {
            /// <summary>A one-line text item of an expandable list.</summary>
            public const int SimpleExpandableListItem1 = 17367046;
        }
    }
}
