/*
 * Event data carrying the integer position sent with a tab reselection.
 */
using System;

namespace CyveRo.Mobile.Droid.ViewPagerIndicator
{
    public class TabReselectedEventArgs : EventArgs
    {
        public int Position { get; set; }
    }
}
