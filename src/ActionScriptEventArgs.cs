using System;

namespace ASPNetFlash
{
	/// <summary>
	/// The data of an ActionScript event that the movie posted back.
	/// </summary>
	public class ActionScriptEventArgs : EventArgs
	{
		private string mstr_eventID;
		private string mstr_eventParams;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ActionScriptEventArgs(string str_eventID, string str_eventParams)
		{
			mstr_eventID = str_eventID;
			mstr_eventParams = str_eventParams;
		}

		/// <summary>
		/// The event's ID, the text before the delimiter.
		/// </summary>
		public string EventID {
			get {
				return mstr_eventID;
			}
		}

		/// <summary>
		/// The event's params, the text after the delimiter.
		/// </summary>
		public string EventParams {
			get {
				return mstr_eventParams;
			}
		}
	}
}
