using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

namespace ASPNetFlash
{
	/// <summary>
	/// ASPNetFlash.FlashManager
	/// (This is the C# Control Manager code for the ASPNetFlash control (4.0 and under))
	/// </summary>

	public abstract class FlashManager : MediaManager, System.Web.UI.IPostBackEventHandler 
	{
		/**
		 * 
		 * ---- Event Code ----------------------------------------------
		 * 
		 */
		private static readonly object m_ActionScriptEvent = new object();
		
		/// <summary>
		/// This event handler is fired when the Flash object sends an ActionScript event by calling the _root.aspnetflash_sendEvent() ActionScript function.
		/// </summary>
		[Category("Action"),Description("")]
		public event ActionScriptEventHandler ActionScriptEvent
		{
			// Handlers are kept in the shared Events list under a static key, so each control
			// instance holds only the handlers added to it.
			add		{	Events.AddHandler(m_ActionScriptEvent, value);		}
			remove	{	Events.RemoveHandler(m_ActionScriptEvent, value);	}
		}
		
		/// <summary>
		/// Method to handle onActionScriptEvent event.
		/// </summary>
		protected void OnActionScriptEvent(string str_eventData)
		{
			// Event data from the movie is "<id><delimiter><params>". Only the first delimiter
			// splits, so later copies stay inside the params string.
			string str_delimiter = "<!?@DeLiMiTeR@!/>";
			int int_delimiterIndex = str_eventData.IndexOf(str_delimiter);
			string str_eventID = "";
			string str_eventParams = "";
			// A delimiter at index 0, or none at all (-1), leaves the whole string as the event ID
			// and the params empty. For example "save<!?@DeLiMiTeR@!/>a=1" gives ID "save" and
			// params "a=1", but "<!?@DeLiMiTeR@!/>a=1" gives that whole text as the ID.
			if(int_delimiterIndex > 0){
				str_eventID = str_eventData.Substring(0, int_delimiterIndex);
				str_eventParams = str_eventData.Substring(int_delimiterIndex +str_delimiter.Length);
			} else {
				str_eventID = str_eventData;
				str_eventParams = "";
			}

			// retrieve the delegate that is hooked to our event 
			// and invoke the delegate to fire all of it's attached event routines
			ActionScriptEventHandler actionScriptEventHandler = (ActionScriptEventHandler)Events[m_ActionScriptEvent];
			// With no subscribers the lookup is null, and the event is dropped without error.
			if (actionScriptEventHandler != null) {
				actionScriptEventHandler(this, new ActionScriptEventArgs(str_eventID, str_eventParams));
			}
		}
		
		/// <summary>
		/// Define ActionScriptEvent event handler's delegate signature.
		/// </summary>
		public delegate void ActionScriptEventHandler(object sender, ActionScriptEventArgs e);

		/**
		 * 
		 * ---- Private Variables ----------------------------------------------
		 * 
		 */
		 
		 
		/// <summary>
		/// Xml Data
		/// </summary>
		private string mstr_xmlData;
		
		/// <summary>
		/// JavaScript String Suffix for Rendering (contains all of the JavaScript that will be used at render-time).
		/// </summary>
		private string mstr_javascriptSuffix;
		
		/// <summary>
		/// Runtime Object ClientID
		/// </summary>
		private string mstr_runtimeObjectClientID;
		
		/// <summary>
		/// Runtime Object UniqueID
		/// </summary>
		private string mstr_runtimeObjectUniqueID;
		
		/// <summary>
		/// Debug Object ClientID
		/// </summary>
		private string mstr_debugObjectClientID;
		
		/// <summary>
		/// Debug Object UniqueID
		/// </summary>
		private string mstr_debugObjectUniqueID;
		
		
		
		/// <summary>
		/// Flash Variables
		/// </summary>
		private FlashVarsItemCollection m_flashVariables;
		
		/// <summary>
		/// Allow Script Access Enumerator Variable.
		/// </summary>
		private e_allowScriptAccess me_allowScriptAccess;
		
		/// <summary>
		/// Player Version String Variable
		/// </summary>
		private string mstr_playerVersion;
		
		/// <summary>
		/// Player Version Auto-Detect Boolean Variable
		/// </summary>
		private bool mbin_playerVersionAutoDetect;
		
		/// <summary>
		/// Quality Enumerator Variable
		/// </summary>
		private e_quality me_quality;

		/// <summary>
		/// Scale Mode Enumerator Variable
		/// </summary>
		private e_scale me_scale;

		
		/// <summary>
		/// Scaled Alignment Enumerator Variable
		/// </summary>
		private e_scaledAlignment me_scaledAlignment;
		
		/// <summary>
		/// Allow Javascript to Control SWF (SwLiveConnect) Boolean Variable
		/// </summary>
		private bool mbin_swLiveConnect;
		
		/// <summary>
		/// Window Mode Enumerator Variable
		/// </summary>
		private e_windowMode me_windowMode;
		
		/// <summary>
		/// Allow Full-screen Mode Boolean Variable
		/// </summary>
		private bool mbin_allowFullScreen;
		
		/// <summary>
		/// Height Auto-Detect Boolean Variable
		/// </summary>
		private bool mbin_heightAutoDetect;
		
		/// <summary>
		/// Width Auto-Detect Boolean Variable
		/// </summary>
		private bool mbin_widthAutoDetect;
		
		/// <summary>
		/// Loop At End Boolean Variable
		/// </summary>
		private bool mbin_loopAtEnd;
		
		/// <summary>
		/// Paused At Start Boolean Variable
		/// </summary>
		private bool mbin_pausedAtStart;
		
		/// <summary>
		/// Show Full Menu Boolean Variable
		/// </summary>
		private bool mbin_showFullMenu;
		
		
		/**
		 * 
		 * ---- Constructors ----------------------------------------------
		 * 
		 */

		/// <summary>
		/// Constructor of ASPNetFlash.FlashManager. 
		/// </summary>
		public FlashManager() 
		{
			// Setting some Default Values
			me_allowScriptAccess = e_allowScriptAccess.Always;
			
			MovieURL = "";
			// "0" works as "no version given". PlayerVersion treats it as keeping auto-detect on.
			mstr_playerVersion = "0";
			mbin_swLiveConnect = false;
			me_scaledAlignment = e_scaledAlignment.Center;
			me_windowMode = e_windowMode.Opaque;
			me_scale = e_scale.NoScale;
			me_quality = e_quality.High;
			mbin_loopAtEnd = true;
			mbin_pausedAtStart = false;
			mbin_showFullMenu = false;
			mbin_heightAutoDetect = true;
			mbin_widthAutoDetect = true;
			mbin_playerVersionAutoDetect = true;
			mstr_xmlData = "";
			m_flashVariables = new FlashVarsItemCollection();
			Width = System.Web.UI.WebControls.Unit.Pixel(200);
			Height = System.Web.UI.WebControls.Unit.Pixel(200);
			mstr_javascriptSuffix = "";
			mbin_allowFullScreen = false;
		}
		
		/**
		 * 
		 * ---- Properties ------------------------
		 * 
		 */
		
		/// <summary>
		/// Get or Set Allow Script Access Enum.
		/// </summary>
		public virtual e_allowScriptAccess AllowScriptAccess
		{
			get { 
				return me_allowScriptAccess;
			}
			set{
				me_allowScriptAccess = value; 
				UpdateControls();
			}
		}

		
		/// <summary>
		/// Get or Set Movie URL.
		/// </summary>
		public virtual string MovieURL
		{
			get { 
					// Kept in ViewState so that it survives postbacks. An unset value reads as
					// empty, never null.
					string r = (string) ViewState["MovieURL"];
					if (r != null) { return r; }
					return String.Empty;
			}
			set{
				 ViewState["MovieURL"] = value;
				UpdateControls();
			}
		}
		
		/// <summary>
		/// Get or Set Player Version.
		/// </summary>
		public virtual string PlayerVersion
		{
			get { 
				return mstr_playerVersion;
			}
			set{
				string version_string = value;
				// Version input is normalised before checking. For example "10r1" and "10,1" both
				// become "10.1". Uppercase "R" is lowered first, so it is handled too.
				version_string = version_string.ToLower();
				version_string = version_string.Replace('r', '.');
				version_string = version_string.Replace(',', '.');
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"^[0-9][0-9\.]*$");

				// The value must start with a digit, use only digits and periods, and not end in a
				// period. Otherwise it is rejected and the stored version stays the same.
				if(!r.IsMatch(version_string) || version_string.EndsWith(".")){
					// Error!:
						throw new ArgumentException("Please use only Numerals and periods in your version definition. (Ex: 10.1)", "value");
				} else {
					mstr_playerVersion = version_string;
					// Setting an explicit version other than "0" turns auto-detect off. Setting
					// "0" leaves the flag as it was.
					if(mstr_playerVersion != "0") { PlayerVersionAutoDetect = false; }
					UpdateControls();
				}
			}
		}


		/// <summary>
		/// Get or Set Player Version Auto-detection Flag (if set to "true", player version is read from the SWF file).
		/// </summary>
		public virtual bool PlayerVersionAutoDetect
		{
			get { 
				return mbin_playerVersionAutoDetect;
			}
			set{
				mbin_playerVersionAutoDetect = value;
				UpdateControls();
			}
		}

		// Parameters
		/// <summary>
		/// Get or Set Quality.
		/// </summary>
		public virtual e_quality Quality
		{
			get { 
				return me_quality;
			}
			set{
				me_quality = value; 
				UpdateControls();
			}
		}

		/// <summary>
		/// Get or Set Scale Mode.
		/// </summary>
		public virtual e_scale ScaleMode
		{
			get { 
				return me_scale;
			}
			set{
				me_scale = value; 
				UpdateControls();
			}
		}

		/// <summary>
		/// Get or Set Scaled Alignment.
		/// </summary>
		public virtual e_scaledAlignment ScaledAlignment
		{
			get { 
				return me_scaledAlignment;
			}
			set{
				me_scaledAlignment = value; 
				UpdateControls();
			}
		}


		/// <summary>
		/// Get or Set External Scripting (SW LiveConnect) Flag.
		/// </summary>
		public virtual bool SwLiveConnect
		{
			get { 
				return mbin_swLiveConnect;
			}
			set{
				mbin_swLiveConnect = value; 
				UpdateControls();
			}
		}

		/// <summary>
		/// Get or Set Window Mode.
		/// </summary>
		public virtual e_windowMode WindowMode
		{
			get { 
				return me_windowMode;
			}
			set{
				me_windowMode = value; 
				UpdateControls();
			}
		}

		
		/// <summary>
		/// Get or Set Allow Full-Screen Mode.
		/// </summary>
		public virtual bool AllowFullScreen
		{
			get { 
				return mbin_allowFullScreen;
			}
			set{
				mbin_allowFullScreen = value; 
				UpdateControls();
			}
		}
		
		/// <summary>
		/// Get or Set Height Auto-Detection Flag.
		/// </summary>
		public virtual bool HeightAutoDetect
		{
			get { 
				return mbin_heightAutoDetect;
			}
			set{
				mbin_heightAutoDetect = value; 
				UpdateControls();
			}
		}

		/// <summary>
		/// Get or Set Width Auto-Detection Flag.
		/// </summary>
		public virtual bool WidthAutoDetect
		{
			get { 
				return mbin_widthAutoDetect;
			}
			set{
				mbin_widthAutoDetect = value; 
				UpdateControls();
			}
		}

		/// <summary>
		/// Get or Set Loop At End Flag.
		/// </summary>
		public virtual bool LoopAtEnd
		{
			get { 
				return mbin_loopAtEnd;
			}
			set{
				mbin_loopAtEnd = value; 
				UpdateControls();
			}
		}

		/// <summary>
		/// Get or Set Paused At Start Flag.
		/// </summary>
		public virtual bool PausedAtStart
		{
			get { 
				return mbin_pausedAtStart;
			}
			set{
				mbin_pausedAtStart = value; 
				UpdateControls();
			}
		}
		
		/// <summary>
		/// Get or Set Show Full Menu Flag.
		/// </summary>
		public virtual bool ShowFullMenu
		{
			get { 
				return mbin_showFullMenu;
			}
			set{
				mbin_showFullMenu = value; 
				UpdateControls();
			}
		}

		/// <summary>
		/// Return the FlashVarsItemCollection object containing Flash Variables.
		/// </summary>
		public virtual FlashVarsItemCollection FlashVariables
		{
			get { 
				return m_flashVariables;
			}
		}

		/**
		 * 
		 * ---- Event Methods ----------------------------------------------
		 * 
		 */


		/// <summary>
		/// OnInit() 
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// Setup Client and Unique IDs:
			mstr_runtimeObjectClientID	= this.ClientID;
			mstr_runtimeObjectUniqueID	= this.UniqueID;
			
			// The debug console gets its own IDs derived from this control's IDs, so both objects
			// can live on one page.
			mstr_debugObjectClientID	= this.ClientID + "_debugObject";
			mstr_debugObjectUniqueID	= this.UniqueID + "_debugObject";

			base.OnInit (e);
		}

		/// <summary>
		/// Create Child-Controls is overridden here to add our Control Setup Routine
		/// </summary>
		protected override void CreateChildControls()
		{
			// Add  ControlViewState
			System.Web.UI.LiteralControl ControlViewState = new System.Web.UI.LiteralControl( 
				"<input id='" +		ClientID + "_aspnetflash_viewState" + 
				"' name='" +		UniqueID + "$aspnetflash_viewState" + 
				"' type='hidden' value='" + 
						System.Web.HttpContext.Current.Server.HtmlEncode(FlashViewState + "").Replace("'", "&#39;") + 
				"' />"
				);
			this.Controls.Add(ControlViewState);

			// setup javascript for this control
			try {
				// This registers the postback script that the movie's events rely on. Failures are
				// ignored, e.g. when there is no Page.
				this.Page.GetPostBackEventReference(this, "");
			}catch{
			}
			
			base.CreateChildControls();
		}
		
		/// <summary>
		/// Get the ControlViewState for this control.
		/// </summary>
		protected string FlashViewState
		{
			get { 
				try{
					string ControlViewStateID = UniqueID + "$aspnetflash_viewState" ;
                    // Reads the posted hidden field named in CreateChildControls. If there is no
                    // request or form, the value is null or "".
                    return System.Web.HttpContext.Current.Request.Form[ControlViewStateID];
				} catch {
					return "";
				}
			}
		}
		
		/// <summary>
		/// Create the Debug-Mode Controls
		/// </summary>
		protected override void CreateDebugControls()
		{
			// Create the Main Object Code Controls.
			System.Web.UI.LiteralControl objectTagOpen = new System.Web.UI.LiteralControl("<div id='" + mstr_runtimeObjectClientID + "_mainObject'>");
			this.Controls.Add(objectTagOpen);

			CreateObjectControls(mstr_runtimeObjectClientID, mstr_runtimeObjectUniqueID);

			System.Web.UI.LiteralControl objectTagClose = new System.Web.UI.LiteralControl("</div>");
			this.Controls.Add(objectTagClose);


			// Create the Debug Object Code Controls.
			objectTagOpen = new System.Web.UI.LiteralControl("<div id='" + mstr_debugObjectClientID + "'>");
			this.Controls.Add(objectTagOpen);


			CreateObjectControls(mstr_debugObjectClientID, mstr_debugObjectUniqueID);

			objectTagClose = new System.Web.UI.LiteralControl("</div>");
			this.Controls.Add(objectTagClose);
		}
		
		/// <summary>
		/// Define Object Parameters for GetObjectCodeIE() and GetObjectCodeMozilla() Calls
		/// </summary>
		private Dictionary SetObjectParameters(string str_clientID, string str_uniqueID)
		{
			Dictionary objectParameters = new Dictionary();

			// The main movie is matched by the runtime client ID, or by ClientID directly, so this
			// branch also works when OnInit has not yet filled the runtime IDs. The debug console
			// takes the next branch. Any other ID gets an empty dictionary.
			if(str_clientID == mstr_runtimeObjectClientID || str_clientID == this.ClientID){
				
				string str_movie_url = MovieURL;
				// This must run before Width, Height and the player version are read below,
				// because auto-detect overwrites them from the SWF header.
				readSWFMetaData(str_movie_url);

				if(str_movie_url != null) {
					str_movie_url = ResolveUrl(str_movie_url);
					str_movie_url = str_movie_url.Replace("'", "&#39;");
				}

				objectParameters["movie_url"] = System.Web.HttpContext.Current.Server.HtmlEncode(str_movie_url);
				// Unit.ToString() gives e.g. "200px". Dropping "px" gives "200" for the width
				// attribute. Units other than pixels keep their suffix, e.g. "50%".
				objectParameters["width"] = Width.ToString().Replace("px", "");
				objectParameters["height"] = Height.ToString().Replace("px", "");
				objectParameters["class_id"] =  "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000";
				objectParameters["bg_color"] = ColorToHexString(BackColor);
				objectParameters["salign"] = TranslateScaledAlignment(me_scaledAlignment);
					

				string wmode;
				// FloatingOverlay is not a player wmode. It is sent as "transparent", and script
				// is added to lift the element above the page with absolute positioning and
				// z-index 1234.
				if(me_windowMode == e_windowMode.FloatingOverlay){
					wmode = e_windowMode.Transparent.ToString().ToLower();

					// The script is appended, not replaced. Each call for the runtime object adds
					// the same lines again to the field.
					mstr_javascriptSuffix =	mstr_javascriptSuffix + str_clientID + 
							"_flash.style.zIndex = '1234'; " + 
							str_clientID + 
							"_flash.style.position = 'absolute';";
				} else {
					wmode = me_windowMode.ToString().ToLower();
				}
				


				objectParameters["wmode"] =  wmode;
				
				// Values are copied into a new collection, so the reserved aspnetflash_* names set
				// below do not change the user's FlashVariables.
				FlashVarsItemCollection flashVars = new FlashVarsItemCollection();
				flashVars.Add(m_flashVariables);

				// The XML is passed only when data binding produced some, so an empty bind adds no
				// aspnetflash_xml variable.
				if(mstr_xmlData.Length > 0){
					flashVars.SetValueByName("aspnetflash_xml", mstr_xmlData);
				}

				// The movie gets its own client and unique IDs so that it can address this control
				// when it posts events back.
				flashVars.SetValueByName("aspnetflash_controlID", str_clientID);
				flashVars.SetValueByName("aspnetflash_controlUID", str_uniqueID);
				
				string fvString = "";

				if (flashVars != null)
				{
					foreach (FlashVariable flashVar in flashVars)
					{
						string fvName = System.Web.HttpContext.Current.Server.UrlEncode(flashVar.Name);
						// Names and values are URL-encoded, and apostrophes become %27 because the
						// string goes inside a single-quoted attribute. Pairs end with an
						// HTML-escaped "&", so the string keeps a trailing "&amp;". For example
						// a=1, b=x y gives "a=1&amp;b=x+y&amp;".
						string fvVal = (System.Web.HttpContext.Current.Server.UrlEncode(flashVar.Value) + "").Replace("'", "%27");

						if (fvName != null && fvName != "" && fvVal != null && fvVal != "") {
							fvString = (fvString + fvName + "=" + fvVal + "&amp;");					
						}
					}
				}
				objectParameters["flash_vars"] =  fvString;
				
				string style = "";
				foreach(string styleName in Style.Keys)
				{
					style = style + styleName + ": " + Style[styleName] + "; ";
				}
				// The attribute text, including its trailing space, is built here. The markup
				// templates then insert it as is, or insert nothing when there is no style.
				objectParameters["style"] =  (style.Length > 0) ? "style='" + System.Web.HttpContext.Current.Server.HtmlEncode(style) + "' " : "";

				objectParameters["class"] =  (CssClass.Length > 0) ? "class='" + System.Web.HttpContext.Current.Server.HtmlEncode(CssClass) + "' " : "";
				objectParameters["quality"] =  me_quality.ToString().ToLower();
				objectParameters["scale"] =  me_scale.ToString().ToLower();
				objectParameters["allow_script_access"] =  me_allowScriptAccess.ToString().ToLower();
				// The object ID is always based on this.ClientID plus "_flash". Script that looks
				// for "<clientID>_flash" depends on this.
				objectParameters["id"] =  this.ClientID + "_flash";
				objectParameters["paused_at_start"] = mbin_pausedAtStart ? "true" : "false";

				objectParameters["show_full_menu"] = mbin_showFullMenu ? "true" : "false";

				objectParameters["loop_at_end"] = mbin_loopAtEnd ? "true" : "false";
				objectParameters["sw_live_connect"] =  mbin_swLiveConnect ? "true" : "false";
				objectParameters["allow_full_screen"] =  mbin_allowFullScreen ? "true" : "false";
					
				// Bug Fix for .Net Server Controls, DataTextField="" prevents rendering issues:
				Attributes.Remove("DataTextField");
			} else if(str_clientID == mstr_debugObjectClientID){
				
				// If the embedded console resource cannot be unpacked, or is not a file path, the
				// URL stays "" and the exception is swallowed.
				string str_movie_url = "";

				try {
					// Handle File Resource Path
					string str_realResourcePathFull = "Resources.Flash.aspnetflash_flash_DebugConsole.swf";
					// When a resource version is set, the versioned file name is used, e.g.
					// "...DebugConsole.3.swf", so that clients fetch it again after the console
					// changes.
					string str_realResourcePathPart = "Resources.Flash.aspnetflash_flash_DebugConsole." + FlashResourceVersion + ".swf";

					EmbeddedResourceManager resourceManager = new EmbeddedResourceManager(
						typeof(ASPNetFlash.Flash));
	
					EmbeddedResource resourceItem = resourceManager.UnpackEmbeddedResource(
						str_realResourcePathFull, 
										FlashResourceVersion, false);

					if(resourceItem.IsFilePath) {
						if(FlashResourceVersion.Length > 0){
							str_movie_url = Parent.ResolveUrl("~/" + str_realResourcePathPart);
						} else {
							str_movie_url = Parent.ResolveUrl("~/" + str_realResourcePathFull);
						}
					}
				} catch {
				}

				if(str_movie_url != null) {
					str_movie_url = ResolveUrl(str_movie_url);
					str_movie_url = str_movie_url.Replace("'", "&#39;");
				}
				
				objectParameters["movie_url"] = System.Web.HttpContext.Current.Server.HtmlEncode(str_movie_url);
				// The debug console has a fixed size and fixed player settings. Only its flash
				// vars depend on this control.
				objectParameters["width"] = "455";
				objectParameters["height"] = "360";
				objectParameters["class_id"] =  "clsid:D27CDB6E-AE6D-11cf-96B8-444553540000";
				objectParameters["bg_color"] = "";
				objectParameters["salign"] = TranslateScaledAlignment(e_scaledAlignment.TopLeft);
				objectParameters["wmode"] =  e_windowMode.Transparent.ToString().ToLower();

				FlashVarsItemCollection flashVars = new FlashVarsItemCollection();
				flashVars.Add(m_flashVariables);

				if(mstr_xmlData.Length > 0){
					flashVars.SetValueByName("aspnetflash_xml", mstr_xmlData);
				}

				flashVars.SetValueByName("aspnetflash_controlID", str_clientID);
				flashVars.SetValueByName("aspnetflash_controlUID", str_uniqueID);
				
				// The console is given the main movie's IDs and its full markup, so it can show
				// and address the object it is debugging.
				flashVars.SetValueByName("aspnetflash_targetID", ClientID);
				flashVars.SetValueByName("aspnetflash_targetUID", UniqueID);
				// Building this markup calls SetObjectParameters for the main movie. That re-reads
				// the SWF metadata and appends the FloatingOverlay script again.
				flashVars.SetValueByName("aspnetflash_objectCode", CleanWhiteSpace(GetObjectCode(ClientID, UniqueID), false));



				string fvString = "";

				if (flashVars != null){
					foreach (FlashVariable flashVar in flashVars)
					{
						string fvName = System.Web.HttpContext.Current.Server.UrlEncode(flashVar.Name);
						string fvVal = (System.Web.HttpContext.Current.Server.UrlEncode(flashVar.Value) + "").Replace("'", "%27");

						if (fvName != null && fvName != "" && fvVal != null && fvVal != "") {
							fvString = (fvString + fvName + "=" + fvVal + "&amp;");					
						}
					}
				}
				objectParameters["flash_vars"] =  fvString;
				
				objectParameters["style"] =  "";

				objectParameters["class"] =  "";
				objectParameters["quality"] =  e_quality.High.ToString().ToLower();
				objectParameters["scale"] =  e_scale.NoScale.ToString().ToLower();
				objectParameters["allow_script_access"] =  e_allowScriptAccess.Always.ToString().ToLower();
				objectParameters["id"] =  str_clientID + "_flash";
				
				objectParameters["paused_at_start"] = "false";
				objectParameters["show_full_menu"] = "false";

				objectParameters["loop_at_end"] = "true";
				objectParameters["sw_live_connect"] = "true";
				objectParameters["allow_full_screen"] = "true";
					
				// Bug Fix for .Net Server Controls, DataTextField="" prevents rendering issues:
				Attributes.Remove("DataTextField");
			}

			return objectParameters;
		}
			

		/// <summary>
		/// Get the HTML Object Code for the Internet Explorer Browser
		/// </summary>
		protected override string GetObjectCodeIE(string str_clientID, string str_uniqueID)
		{			
			Dictionary objectParameters = SetObjectParameters(str_clientID, str_uniqueID);

			// An empty string means no markup is rendered. Both builders have the same check.
			if(objectParameters["movie_url"] == null){
				return "";
			}

			string objectCode = "<object                             \r\n" + 
				"                                    id='" + objectParameters["id"] + "' \r\n" + 
				"                                    width='" + objectParameters["width"] + "' \r\n" + 
				"                                    height='" + objectParameters["height"] + "' \r\n" + 
				"                                    classid='" +
				objectParameters["class_id"] +
				"'\r\n" +
				"                                    " + 
				objectParameters["style"] +
				"\r\n" + 
				"                                    " + 
				objectParameters["class"] +
				" >\r\n" +
				"                                    <param name='movie' value='"	+ objectParameters["movie_url"]								+ "' />\r\n" + 
				"                                    <param name='flashvars' value='" + objectParameters["flash_vars"]							+ "' />\r\n" + 
				"                                    <param name='quality' value='"   + objectParameters["quality"]								+ "' />\r\n" + 
				"                                    <param name='scale' value='"     + objectParameters["scale"]									+ "' />\r\n" + 
				"                                    <param name='allowscriptaccess' value='" + objectParameters["allow_script_access"]			+ "' />\r\n" + 
				"                                    <param name='wmode' value='"     + objectParameters["wmode"]									+ "' />";
		


			// Optional params are written only when they differ from the player defaults (play,
			// loop and salign "c"). Menu is always written.
			if(objectParameters["paused_at_start"]	== "true")	{ objectCode = objectCode +	"<param name='play' value='false' />"; }
			
			if(objectParameters["show_full_menu"]	== "true")	{ 
				objectCode = objectCode +	"<param name='menu' value='true' />"; 
			} else {
				objectCode = objectCode +	"<param name='menu' value='false' />"; 
			}

			if(objectParameters["loop_at_end"] == "false")	{ 
				objectCode = objectCode +	"<param name='loop' value='false' />"; 
			}

			// "c" is treated as the default alignment, so center is left out of the markup.
			if(objectParameters["salign"] != "c")	{
				objectCode = objectCode + "<param name='salign' value='" + objectParameters["salign"] + "' />"; 
			}
	
			if(objectParameters["sw_live_connect"]	== "true")	{ 
				objectCode = objectCode + "<param name='swliveconnect' value='true' />"; 
			}

			if(objectParameters["allow_full_screen"]	== "true")	{ 
				objectCode = objectCode + "<param name='allowFullScreen' value='true' />"; 
			}

			// Color.Empty gives "", and the debug console sets "". In both cases no bgcolor param
			// is written.
			if(objectParameters["bg_color"].Trim() != "")	{
				objectCode = objectCode + "<param name='bgcolor' value='" + objectParameters["bg_color"] + "' />"; 
			}
			


			objectCode = objectCode +"</object>";
			
			return objectCode;
		}
		
		/// <summary>
		/// Get the HTML Object Code for the Mozilla Browsers (Navigator / FireFox)
		/// </summary>
		protected override string GetObjectCodeMozilla(string str_clientID, string str_uniqueID)
		{
			Dictionary objectParameters = SetObjectParameters(str_clientID, str_uniqueID);

			if(objectParameters["movie_url"] == null){
				return "";
			}
			// This differs from the IE markup by a MIME type and a data URL instead of a classid.
			// The params must stay in step between the two builders.
			string objectCode = " <object                             \r\n" + 
				"                                    id='" + objectParameters["id"] + "' \r\n" + 
				"                                    width='" + objectParameters["width"] + "' \r\n" + 
				"                                    height='" + objectParameters["height"] + "' \r\n" + 
				"                                    type='application/x-shockwave-flash'\r\n" +
				"                                    data='" + objectParameters["movie_url"] + "'\r\n" +
				"                                    " + 
				objectParameters["style"] +
				"\r\n" + 
				"                                    " + 
				objectParameters["class"] +
				" >\r\n" +
				"                                    <param name='movie' value='" + objectParameters["movie_url"] + "' />\r\n" +
				"                                    <param name='flashvars' value='" + objectParameters["flash_vars"] + "' />\r\n" + 
				"                                    <param name='quality' value='" + objectParameters["quality"] + "' />\r\n" + 
				"                                    <param name='scale' value='" + objectParameters["scale"] + "' />\r\n" + 
				"                                    <param name='allowscriptaccess' value='" + objectParameters["allow_script_access"] + "' />\r\n" + 
				"                                    <param name='wmode' value='" + objectParameters["wmode"] + "' />";
			


			if(objectParameters["paused_at_start"]	== "true")	{ objectCode = objectCode +	"<param name='play' value='false' />"; }
			
			if(objectParameters["show_full_menu"]	== "true")	{ 
				objectCode = objectCode +	"<param name='menu' value='true' />"; 
			} else {
				objectCode = objectCode +	"<param name='menu' value='false' />"; 
			}

			if(objectParameters["loop_at_end"] == "false")	{ 
				objectCode = objectCode +	"<param name='loop' value='false' />"; 
			}

			if(objectParameters["salign"] != "c")	{
				objectCode = objectCode + "<param name='salign' value='" + objectParameters["salign"] + "' />"; 
			}
	
			if(objectParameters["sw_live_connect"]	== "true")	{ 
				objectCode = objectCode + "<param name='swliveconnect' value='true' />"; 
			}

			if(objectParameters["allow_full_screen"]	== "true")	{ 
				objectCode = objectCode + "<param name='allowFullScreen' value='true' />"; 
			}

			if(objectParameters["bg_color"].Trim() != "")	{
				objectCode = objectCode + "<param name='bgcolor' value='" + objectParameters["bg_color"] + "' />"; 
			}

			objectCode = objectCode +"</object>";
			
			return objectCode;
		}
		
		/// <summary>
		/// Get the JavaScript Suffix (the code that comes between the [MANAGER]_renderObjectForID() and the [Manager]_renderMediaObject() function calls.
		/// </summary>
		protected override string GetJavaScriptSuffix(string str_clientID)
		{
			// Script that runs after rendering. It exposes "<clientID>_flash" on window and
			// registers a FlashProto wrapper. The FloatingOverlay lines depend on that variable,
			// so they come after it.
			string str_jsSuffix = "window." + 
				str_clientID + 
				"_flash = ASPNetFlash.FindFlashMovie('" + 
				str_clientID + 
				"'); ASPNetMedia.FlashObjects['" +
				str_clientID + 
				"'] = new ASPNetMedia.FlashProto('" +
				str_clientID + 
				"'); " + 
				mstr_javascriptSuffix;

			// In debug mode the console object is registered as well, so script can reach both
			// movies.
			if(DebugMode) {				
				str_jsSuffix = str_jsSuffix +
					"ASPNetMedia.FlashObjects['" +
					mstr_debugObjectClientID +
					"'] = new ASPNetMedia.FlashProto('" +
					mstr_debugObjectClientID + 
					"'); ";
			}

			return str_jsSuffix;
		}

		/// <summary>
		/// Read the Metadata from the SWF File (for use when HTML-Size or Version are not defined) 
		/// </summary>
		private void readSWFMetaData(string str_swfFilePath){
			try {
				// The file is opened only when some value must be auto-detected. Missing or
				// unreadable files are ignored, and the earlier values stay.
				if(mbin_playerVersionAutoDetect || mbin_widthAutoDetect || mbin_heightAutoDetect){
					str_swfFilePath = Context.Server.MapPath(str_swfFilePath);

					FlashTools.SWFFile swf = new FlashTools.SWFFile(str_swfFilePath);

					if(mbin_playerVersionAutoDetect){
						// Setting the field directly skips the PlayerVersion setter, so
						// auto-detect is not switched off here.
						mstr_playerVersion = swf.Version.ToString();
					}
					
					if(mbin_heightAutoDetect){
						// The SWF frame size is in twips (1/20 pixel). For example 8000 twips
						// gives 400 px.
						Height = (int)Math.Round((swf.FrameHeight / 20d), 0);
					}

					if(mbin_widthAutoDetect){
						Width = (int)Math.Round((swf.FrameWidth / 20d), 0);
					}
				}
			} catch {
			}
		}


		/// <summary>
		/// Render Test for IE
		/// </summary>
		protected override string GetRenderTestForObjectIE(string str_clientID) 
		{
			// The debug console always tests for player 8 whatever PlayerVersion is set to. The
			// main movie uses the configured or detected version.
			if(str_clientID == mstr_debugObjectClientID) {
				return "ASPNetFlash_Detect('8')";
			}

			return "ASPNetFlash_Detect('" + mstr_playerVersion + "')";
		}

		/// <summary>
		/// Render Test for Mozilla - based browsers (Netscape, FireFox)
		/// </summary>
		protected override string GetRenderTestForObjectMozilla(string str_clientID) 
		{
			if(str_clientID == mstr_debugObjectClientID) {
				return "ASPNetFlash_Detect('8')";
			}

			return "ASPNetFlash_Detect('" + mstr_playerVersion + "')";	
		}
		
		/// <summary>
		/// Create the HTML Alternative
		/// </summary>
		protected override void CreateHTMLAlternativeControls(string str_clientID){
			// Debug Object Only:
			if(DebugMode  && str_clientID == mstr_debugObjectClientID){
				// This control adds a closing tag last. It is emitted after the debug help
				// content.
				System.Web.UI.LiteralControl objectTagAlternativeClose = new System.Web.UI.LiteralControl("</div>");

				System.Web.UI.LiteralControl objectTagOpen = new System.Web.UI.LiteralControl("<div id='" + str_clientID + "_HTMLAlternative' style='width: 400px; text-align: left;'>");
				this.Controls.Add(objectTagOpen);

				System.Web.UI.LiteralControl headingText = new System.Web.UI.LiteralControl("<h1>ASPNetFlash Debug Mode</h1>");
				this.Controls.Add(headingText);

				// Debug Help - HTML Object Code Tag:
				System.Web.UI.LiteralControl subHeadingObjectCode = new System.Web.UI.LiteralControl("<h2>Flash Object Code:</h2>");
				this.Controls.Add(subHeadingObjectCode);

				this.Controls.Add(new System.Web.UI.LiteralControl("<div style='display:block;overflow:auto;height:300px;width:400px;border: 1px inset blue;'>"));

				// The object code is shown as escaped text, so the page shows the markup instead
				// of running it.
				string validObjectCode = GetObjectCode(this.ClientID, this.UniqueID);
				validObjectCode = CleanWhiteSpace(validObjectCode, true);
				validObjectCode = System.Web.HttpContext.Current.Server.HtmlEncode(validObjectCode);
				this.Controls.Add(new System.Web.UI.LiteralControl(validObjectCode));

				this.Controls.Add(new System.Web.UI.LiteralControl("</div>"));

				// Debug Help - Xml Data Input:
				System.Web.UI.LiteralControl subHeadingXmlInput = new System.Web.UI.LiteralControl("<h2>Flash Xml Data Input:</h2>\r\n" +
                                "                                                                    <p>_root.aspnetflash_XML</p>");
				this.Controls.Add(subHeadingXmlInput);
				
				this.Controls.Add(new System.Web.UI.LiteralControl("<div style='display:block;overflow:auto;height:300px;width:400px;border: 1px inset blue;white-space:normal;'>"));
				this.Controls.Add(new System.Web.UI.LiteralControl(System.Web.HttpContext.Current.Server.HtmlEncode(mstr_xmlData)));
				this.Controls.Add(new System.Web.UI.LiteralControl("</div>"));	
				

				this.Controls.Add(objectTagAlternativeClose);
			} else {
				base.CreateHTMLAlternativeControls(str_clientID);
			}
		}
		
		
		/// <summary>
		/// Perform Data-Binding for Flash Manager
		/// </summary>
		private void PerformDataBinding(){
			Object data = DataSource;
			if(data != null){
				// Only these three source types are used; any other DataSource is ignored. An
				// XmlReader gives only its current node's Value, and a TextReader is read to its
				// end, so it cannot be read again later.
				if (data is System.Xml.XmlReader) {
					System.Xml.XmlReader reader = (System.Xml.XmlReader)data;
					mstr_xmlData = reader.Value;
				} else if (data is TextReader) {
					TextReader reader = (TextReader)data;
					mstr_xmlData = reader.ReadToEnd();
				} else if (data is System.Xml.XmlDocument) {
					System.Xml.XmlDocument document = (System.Xml.XmlDocument)data;
					mstr_xmlData = document.InnerXml;
				}
			}
		}

		
		/// <summary>
		/// Override the Render Property, to call the PerformDataBinding function.
		/// </summary>
		protected override void Render(System.Web.UI.HtmlTextWriter writer)
		{
		    // Binding happens at render time, so the XML is in place before the object markup and
		    // its flash vars are built.
		    PerformDataBinding();
			base.Render(writer);
		}

		/// <summary>
		/// Implement the System.Web.UI.IPostBackEventHandler.RaisePostBackEvent(System.String eventArgument) interface.
		/// </summary>
		void System.Web.UI.IPostBackEventHandler.RaisePostBackEvent(string str_eventData)
		{
			// Postbacks from the movie are sent to the ActionScriptEvent handlers through the
			// explicit interface method.
			RaisePostBackEvent(str_eventData);
		}
        
		private void RaisePostBackEvent(string str_eventData)
		{
			OnActionScriptEvent(str_eventData);
		}

		/// <summary>
		/// Convert a .Net Color Object to the hex equivalent (as string).
		/// </summary>
		private static string ColorToHexString(Color color) 
		{
			// Empty means "no color". It gives "" so that no bgcolor param is emitted.
			if(color == Color.Empty){
				return "";
			}

			byte[] byte_arr = new byte[]{color.R, color.G, color.B};
			char[] chr_arr = new char[byte_arr.Length * 2];
			for(int c=0; c<byte_arr.Length; c++) {
				int b = byte_arr[c];
				// Each byte becomes two uppercase hex digits, high nibble first. For example
				// R=255, G=128, B=0 gives "#FF8000". Alpha is dropped.
				chr_arr[c * 2] = hexDigits[b >> 4];
				chr_arr[c * 2 + 1] = hexDigits[b & 0xF];
			}
		
			return "#" + new string(chr_arr);
		}
		private static char[] hexDigits = {
											  '0', '1', '2', '3', '4', '5', '6', '7',
											  '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'};


		/// <summary>
		/// Translate the Scaled Alignment enum into the SWF Object scale-align equivalent.
		/// </summary>
		private string TranslateScaledAlignment(e_scaledAlignment scaledAlignment)
		{
			// These are the player's salign codes. Values not listed fall back to "c", which is
			// also the default.
			switch(scaledAlignment){
				case e_scaledAlignment.Bottom : return "b";
				case e_scaledAlignment.BottomLeft : return "bl";
				case e_scaledAlignment.BottomRight : return "br";
				case e_scaledAlignment.Center : return "c";
				case e_scaledAlignment.Left : return "l";
				case e_scaledAlignment.Right : return "r";
				case e_scaledAlignment.Top : return "t";
				case e_scaledAlignment.TopLeft : return "tl";
				case e_scaledAlignment.TopRight : return "tr";
				default : return "c";
			}
		}
		
		protected override string MediaURL {
			get {
				return MovieURL;
			}
		}
		
		// Unregistered Watermark Settings
		protected override string BorderColor {
			get {
				return "#0002C0";
			}
		}
		protected override string WatermarkLink {
			get {
				return "http://www.mediacontrol.example/Purchase_License.aspx";
			}
		}
		protected override string WatermarkText {
			get {
				return "www.mediacontrol.example Trial";
			}
		}
		protected override string WatermarkImage {
			get {
				return "aspnetflash_logo_FlashWatermark.png";
			}
		}
		protected override string WatermarkToolTip {
			get {
				return "ASPNetFlash Trial";
			}
		}
		
		protected override string AssemblyName {
			get { return "ASPNetFlash"; }
		}

		/// <summary>
		/// JavaScript Version - Only change if core javascript is modified.
		/// </summary>
		protected override string JavaScriptResourceVersion {
			// Change this only if the core JavaScript changes.
			get {return "6";}
		}


		/// <summary>
		/// Flash File Versioning - Increment if the Debug Console Flash compiled file changes.
		/// </summary>
		protected string FlashResourceVersion {
			// Raise this when the debug console SWF changes, because it becomes part of that
			// resource's path.
			get {return "3";}
		}
		
		/// <summary>
		/// Control Type override
		/// </summary>
		protected override Type ControlType {
			get {
				return typeof(Flash);
			}
		}
	}
}
