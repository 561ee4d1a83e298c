namespace ASPNetFlash
{
	/// <summary>
	/// The Flash control that a page places: &lt;prefix:Flash runat="server" MovieURL="movie.swf" /&gt;
	/// </summary>
	public class Flash : FlashManager
	{
	}
}
