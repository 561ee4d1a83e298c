namespace ASPNetFlash
{
	/// <summary>
	/// String keys to string values. A key that was never set reads null.
	/// </summary>
	public class Dictionary : System.Collections.Specialized.StringDictionary
	{
	}
}
