namespace ASPNetFlash
{
	/// <summary>
	/// Script access of the movie, written as the player's allowscriptaccess param value.
	/// </summary>
	public enum e_allowScriptAccess
	{
		Always,
		SameDomain,
		Never
	}
}
