namespace ASPNetFlash
{
	/// <summary>
	/// Window mode of the movie, written as the player's wmode param value. FloatingOverlay is
	/// sent as transparent, with script that lifts the movie above the page.
	/// </summary>
	public enum e_windowMode
	{
		Window,
		Opaque,
		Transparent,
		FloatingOverlay
	}
}
