using AndroidX.ViewPager.Widget;

namespace CyveRo.Mobile.Droid.Interface
{
    /// <summary>
    /// A page indicator is also a page change listener, so it gets ViewPager events straight away,
    /// and other listeners are reached through SetOnPageChangeListener.
    /// </summary>
    public interface IPageIndicator : ViewPager.IOnPageChangeListener
    {
        //
        // Bind the indicator to a ViewPager.
        //
        void SetViewPager(ViewPager view);

        //
        // Bind the indicator to a ViewPager.
        //
        void SetViewPager(ViewPager view, int initialPosition);

        //
        // <summary>
        // Set a page change listener which will receive forwarded events.
        // </summary>
        //
        void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener);

        //
        // Notify the indicator that the fragment list has changed.
        //
        void NotifyDataSetChanged();

        //
        // Set the current page of both the ViewPager and indicator.
        // <p/>
        // This <strong>must</strong> be used if you need to set the page before
        // the views are drawn on screen (e.g., default start page).
        //
        int CurrentItem { get; set; }
    }
}
