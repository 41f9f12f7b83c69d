/*
 * Event data carrying the integer position of the selected page.
 */
using System;

namespace CyveRo.Mobile.Droid.ViewPagerIndicator
{
    public class PageSelectedEventArgs : EventArgs
    {
        public int Position { get; set; }
    }
}
