using System;
using System.Text.RegularExpressions;
using System.Web.UI;

namespace ASPNetFlash
{
	/// <summary>
	/// ASPNetFlash.MediaManager
	/// (The base of the media controls: client script, object markup for the browser, debug mode and watermark)
	/// </summary>
	public abstract class MediaManager : System.Web.UI.WebControls.WebControl
	{
		/// <summary>
		/// Debug Mode Boolean Variable
		/// </summary>
		private bool mbin_debugMode;

		/// <summary>
		/// Data Source Variable (XmlReader, TextReader or XmlDocument)
		/// </summary>
		private object m_dataSource;

		/// <summary>
		/// Get or Set Debug Mode (renders the debug console and the debug help beside the movie).
		/// </summary>
		public bool DebugMode
		{
			get {
				return mbin_debugMode;
			}
			set {
				mbin_debugMode = value;
			}
		}

		/// <summary>
		/// Get or Set the Data Source: an XmlReader, a TextReader or an XmlDocument.
		/// </summary>
		public object DataSource
		{
			get {
				return m_dataSource;
			}
			set {
				m_dataSource = value;
			}
		}

		protected abstract string GetObjectCodeIE(string str_clientID, string str_uniqueID);
		protected abstract string GetObjectCodeMozilla(string str_clientID, string str_uniqueID);
		protected abstract string GetJavaScriptSuffix(string str_clientID);
		protected abstract string GetRenderTestForObjectIE(string str_clientID);
		protected abstract string GetRenderTestForObjectMozilla(string str_clientID);
		protected abstract void CreateDebugControls();

		protected abstract string MediaURL { get; }
		protected new abstract string BorderColor { get; }
		protected abstract string WatermarkLink { get; }
		protected abstract string WatermarkText { get; }
		protected abstract string WatermarkImage { get; }
		protected abstract string WatermarkToolTip { get; }
		protected abstract string AssemblyName { get; }
		protected abstract string JavaScriptResourceVersion { get; }
		protected abstract Type ControlType { get; }

		/// <summary>
		/// Marks the child controls for rebuilding (this also clears them).
		/// </summary>
		protected void UpdateControls()
		{
			ChildControlsCreated = false;
		}

		/// <summary>
		/// True when the requesting browser is Internet Explorer.
		/// </summary>
		private bool IsBrowserIE
		{
			get {
				return Context.Request.Browser.Browser == "IE";
			}
		}

		/// <summary>
		/// Get the HTML Object Code for the requesting browser.
		/// </summary>
		protected string GetObjectCode(string str_clientID, string str_uniqueID)
		{
			if (IsBrowserIE) {
				return GetObjectCodeIE(str_clientID, str_uniqueID);
			}
			return GetObjectCodeMozilla(str_clientID, str_uniqueID);
		}

		/// <summary>
		/// Collapses each run of spaces and tabs to one space and trims each line. With
		/// bin_keepLineBreaks false the code becomes one line.
		/// </summary>
		protected string CleanWhiteSpace(string str_code, bool bin_keepLineBreaks)
		{
			if (!bin_keepLineBreaks) {
				str_code = str_code.Replace('\r', ' ').Replace('\n', ' ');
			}
			string[] arr_lines = str_code.Replace("\r\n", "\n").Split('\n');
			for (int i = 0; i < arr_lines.Length; i++) {
				arr_lines[i] = Regex.Replace(arr_lines[i], "[ \t]+", " ").Trim();
			}
			return string.Join("\r\n", arr_lines);
		}

		/// <summary>
		/// Create the Controls of one movie: its holder, its HTML alternative and the script that renders it.
		/// </summary>
		protected void CreateObjectControls(string str_clientID, string str_uniqueID)
		{
			Controls.Add(new LiteralControl("<div id='" + str_clientID + "_object'></div>"));

			CreateHTMLAlternativeControls(str_clientID);

			// The object code is built before the suffix, which carries the lines that building it appends.
			string str_objectCode = GetObjectCode(str_clientID, str_uniqueID);
			string str_renderTest = IsBrowserIE ? GetRenderTestForObjectIE(str_clientID) : GetRenderTestForObjectMozilla(str_clientID);

			Controls.Add(new LiteralControl("<script type='text/javascript'>if (" + str_renderTest + ") { " +
				AssemblyName + "_renderObjectForID('" + str_clientID + "', '" + EscapeJavaScriptString(str_objectCode) + "'); " +
				GetJavaScriptSuffix(str_clientID) + " " +
				AssemblyName + "_renderMediaObject('" + str_clientID + "'); }</script>"));
		}

		/// <summary>
		/// Escape a string for a single- or double-quoted JavaScript literal inside a script element.
		/// </summary>
		private static string EscapeJavaScriptString(string str_value)
		{
			return str_value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
				.Replace("\r", "\\r").Replace("\n", "\\n").Replace("</", "<\\/");
		}

		/// <summary>
		/// Create the HTML Alternative, shown while no suitable Flash Player is detected.
		/// </summary>
		protected virtual void CreateHTMLAlternativeControls(string str_clientID)
		{
			Controls.Add(new LiteralControl("<div id='" + str_clientID + "_HTMLAlternative'>"));
			Controls.Add(new LiteralControl("The Flash Player is needed to view this content."));
			Controls.Add(new LiteralControl("</div>"));
		}

		/// <summary>
		/// Adds the core client script, the movie (or the debug controls) and the trial watermark.
		/// </summary>
		protected override void CreateChildControls()
		{
			EmbeddedResource script = new EmbeddedResourceManager(ControlType).UnpackEmbeddedResource(
				AssemblyName.ToLower() + ".js", JavaScriptResourceVersion, false);
			if (script.IsFilePath) {
				string str_scriptURL = ResolveUrl("~/" + AssemblyName.ToLower() + "." + JavaScriptResourceVersion + ".js");
				Controls.Add(new LiteralControl("<script type='text/javascript' src='" + str_scriptURL + "'></script>"));
			} else {
				Controls.Add(new LiteralControl(script.Content));
			}

			// Unregistered: the movie's area is framed and the watermark link follows it.
			Controls.Add(new LiteralControl("<div style='display: inline-block; border: 1px solid " + BorderColor + ";'>"));

			if (DebugMode) {
				CreateDebugControls();
			} else {
				CreateObjectControls(ClientID, UniqueID);
			}

			Controls.Add(new LiteralControl("</div>"));
			CreateWatermarkControls();
		}

		/// <summary>
		/// Create the Trial Watermark: a link holding the watermark image and text.
		/// </summary>
		private void CreateWatermarkControls()
		{
			string str_imageURL = "";
			EmbeddedResource image = new EmbeddedResourceManager(ControlType).UnpackEmbeddedResource(WatermarkImage, "", false);
			if (image.IsFilePath) {
				str_imageURL = ResolveUrl("~/" + WatermarkImage);
			}

			Controls.Add(new LiteralControl("<div><a href='" + WatermarkLink + "' title='" + WatermarkToolTip + "' style='color: " + BorderColor + ";'>" +
				"<img src='" + str_imageURL + "' alt='" + WatermarkToolTip + "' border='0' /> " + WatermarkText + "</a></div>"));
		}

		/// <summary>
		/// Rebuilds the child controls with the data in place and renders only them.
		/// </summary>
		protected override void Render(HtmlTextWriter writer)
		{
			UpdateControls();
			EnsureChildControls();
			RenderChildren(writer);
		}
	}
}
