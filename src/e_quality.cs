namespace ASPNetFlash
{
	/// <summary>
	/// Render quality of the movie, written as the player's quality param value.
	/// </summary>
	public enum e_quality
	{
		Low,
		AutoLow,
		AutoHigh,
		Medium,
		High,
		Best
	}
}
