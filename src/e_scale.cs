namespace ASPNetFlash
{
	/// <summary>
	/// Scale mode of the movie, written as the player's scale param value.
	/// </summary>
	public enum e_scale
	{
		ShowAll,
		NoBorder,
		ExactFit,
		NoScale
	}
}
