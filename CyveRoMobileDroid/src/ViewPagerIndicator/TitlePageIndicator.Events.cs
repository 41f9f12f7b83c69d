namespace CyveRo.Mobile.Droid.ViewPagerIndicator {
	/// <summary>
	/// Page scrolled event handler.
	/// </summary>
	public delegate void PageScrolledEventHandler (object sender, PageScrolledEventArgs args);
	
	/// <summary>
	/// Page scroll state changed event handler.
	/// </summary>
	public delegate void PageScrollStateChangedEventHandler (object sender, PageScrollStateChangedEventArgs args);
	
	/// <summary>
	/// Page selected event handler.
	/// </summary>
	public delegate void PageSelectedEventHandler (object sender, PageSelectedEventArgs args);

	/// <summary>
	/// Tab reselected event handler.
	/// </summary>
	public delegate void TabReselectedEventHandler (object sender, TabReselectedEventArgs args);
}
