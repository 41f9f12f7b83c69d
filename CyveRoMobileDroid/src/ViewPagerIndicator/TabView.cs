using Android.Content;
using Android.Views;
using Android.Widget;
using CyveRo.Mobile.Droid.Helpers;

namespace CyveRo.Mobile.Droid.ViewPagerIndicator
{
    /// <summary>
    /// One tab of a TabPageIndicator: the title of the page at Index, written in red while the
    /// page still has a required value to fill.
    /// </summary>
    public class TabView : TextView
    {
        private bool required;

        /// <summary>
        /// Creates the tab of the page at the given index.
        /// </summary>
        public TabView(Context context, int index)
            : base(context)
        {
            Index = index;
            Gravity = GravityFlags.Center;
            SetTextColor(ResourceHelper.GetColor(context, Resource.Color.black));
        }

        /// <summary>
        /// Position of the tab's page in the pager.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// True while the page has a required value left empty; the title then turns red.
        /// </summary>
        public bool Required
        {
            get => required;
            set
            {
                required = value;
                SetTextColor(ResourceHelper.GetColor(Context, required ? Resource.Color.red : Resource.Color.black));
            }
        }
    }
}
