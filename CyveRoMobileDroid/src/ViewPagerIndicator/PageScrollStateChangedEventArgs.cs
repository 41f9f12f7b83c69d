/*
 * Event data carrying a pager's scroll state as one integer.
 */
using System;

namespace CyveRo.Mobile.Droid.ViewPagerIndicator
{
    public class PageScrollStateChangedEventArgs : EventArgs
    {
        public int State { get; set; }
    }
}
