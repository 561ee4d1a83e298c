namespace ASPNetFlash
{
	/// <summary>
	/// One flash variable, passed to the movie in its flashvars.
	/// </summary>
	public class FlashVariable
	{
		private string mstr_name;
		private string mstr_value;

		/// <summary>
		/// Constructor.
		/// </summary>
		public FlashVariable(string str_name, string str_value)
		{
			mstr_name = str_name;
			mstr_value = str_value;
		}

		public string Name {
			get {
				return mstr_name;
			}
		}
		public string Value {
			get {
				return mstr_value;
			}
			set {
				mstr_value = value;
			}
		}
	}
}
