/*
 * Event data carrying a scroll's page position, fractional offset and pixel offset.
 */
using System;

namespace CyveRo.Mobile.Droid.ViewPagerIndicator
{
    public class PageScrolledEventArgs : EventArgs
    {
        public int Position { get; set; }
        public float PositionOffset { get; set; }
        public int PositionOffsetPixels { get; set; }
    }
}
