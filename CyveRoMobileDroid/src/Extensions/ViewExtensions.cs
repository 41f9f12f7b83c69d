using Android.Views;
using Android.Widget;

namespace CyveRo.Mobile.Droid.Extensions
{
    /// <summary>
    /// Helpers that switch Enabled across a whole view tree.
    /// </summary>
    public static class ViewExtensions
    {
        /// <summary>
        /// This extension method allows to disable/enable a ViewGroup and all its child views
        /// </summary>
        /// <param name="v">The ViewGroup we want to enable/disable</param>
        /// <param name="enabled">True to enable the sub views, false to disable.</param>
        public static void EnableSubViews(this ViewGroup v, bool enabled)
        {
            // get the amount of child views
            var childCount = v.ChildCount;

            // Depth-first walk: each child is set, then its own children, so the whole subtree
            // ends in one state. The group passed in keeps its own Enabled value.
            for (var i = 0; i < childCount; i++)
            {
                // get a child via its index
                var iChild = v.GetChildAt(i);

                // Will work for ViewGroups and all their subclasses: LinearLayout, TableLayout, ListView, GridView, RecyclerView, ScrollView, etc.
                // Will work also Button, EditText, TextView, etc because they inherit from View.
                iChild.Enabled = enabled;

                // Check if the current child is a ViewGroup
                if (iChild is ViewGroup cViewGroup)
                {
                    // Calls itself in case the child can have child view: layouts or listviews
                    cViewGroup.EnableSubViews(enabled);
                }
            }
        }

        /// <summary>
        /// This extension method allows to disable/enable a View
        /// </summary>
        /// <param name="v">The View we want to enable/disable</param>
        /// <param name="enabled">True to enable the sub views, false to disable.</param>
        public static void EnableSubViews(this View v, bool enabled)
        {
            // Chosen only when the static type is View. Unlike the ViewGroup overload, it also
            // switches the root itself.
            v.Enabled = enabled;
            
            if (v is ViewGroup cViewGroup)
            {
                // Calls itself in case the child can have child view: layouts or listviews
                cViewGroup.EnableSubViews(enabled);
            }
        }
    }
}
