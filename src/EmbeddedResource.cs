namespace ASPNetFlash
{
	/// <summary>
	/// An unpacked embedded resource: either a file path or inline content.
	/// </summary>
	public class EmbeddedResource
	{
		private string mstr_content;
		private bool mbin_isFilePath;
		
		/// <summary>
		/// When bin_isFilePath is true, str_content is a saved file path, possibly empty. Otherwise
		/// it is an inline script element.
		/// </summary>
		public EmbeddedResource(string str_content, bool bin_isFilePath)
		{
			mstr_content = str_content;
			mbin_isFilePath = bin_isFilePath;
		}
		
		public string Content {
			get {
				return mstr_content;
			}
			set {
				mstr_content=value;
			}
		}
		public bool IsFilePath {
			get {
				return mbin_isFilePath;
			}
			set {
				mbin_isFilePath=value;
			}
		}
	}
}
