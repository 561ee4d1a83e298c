namespace ASPNetFlash
{
	/// <summary>
	/// Alignment of the scaled movie, translated to the player's salign codes.
	/// </summary>
	public enum e_scaledAlignment
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}
}
