/*
 * Drives the control end to end through pages served by HostFixture; as an xUnit class fixture,
 * one host is started for every test in this class and handed to the constructor. Each test reads
 * the unescaped markup or posts a form back and checks one job: browser-specific object code,
 * player params, size and version, flash variables, XML data sources, postback events, the
 * view-state field, debug mode and the trial watermark.
 */
using System.Collections.Specialized;
using System.Web;
using Xunit;

namespace ASPNetFlash.Tests
{
	/// <summary>
	/// The jobs of the control, through pages served by the host.
	/// </summary>
	public class PageTests : IClassFixture<HostFixture>
	{
		private readonly HostFixture m_host;

		public PageTests(HostFixture host)
		{
			m_host = host;
		}

		[Fact]
		public void PageRendersTheMovieForTheBrowser()
		{
			string str_page = m_host.Get("Default.aspx");
			Assert.Contains("function ASPNetFlash_Detect(version)", str_page);
			// The holder div comes before the HTML alternative, in the order CreateObjectControls
			// adds them.
			Assert.Contains("<div id='Movie_object'></div><div id='Movie_HTMLAlternative'>", str_page);
			// The render test guards the render call, and the object code begins with a space.
			Assert.Contains("if (ASPNetFlash_Detect('9')) { ASPNetFlash_renderObjectForID('Movie', ' <object", str_page);
			Assert.Contains("type='application/x-shockwave-flash'", str_page);
			Assert.Contains("data='/movie.swf'", str_page);
			Assert.Contains("<param name='movie' value='/movie.swf' />", str_page);
			Assert.Contains("<param name='quality' value='high' />", str_page);
			// The object code closes, then the JavaScript suffix follows before renderMediaObject.
			Assert.Contains("<param name='wmode' value='opaque' /><param name='menu' value='false' /></object>'); window.Movie_flash = ASPNetFlash.FindFlashMovie('Movie');", str_page);
			Assert.Contains("ASPNetFlash_renderMediaObject('Movie'); }</script>", str_page);

			// The Internet Explorer agent must get the classid form and no MIME type.
			string str_pageIE = m_host.Get("Default.aspx", HostFixture.InternetExplorerAgent);
			Assert.Contains("classid='clsid:D27CDB6E-AE6D-11cf-96B8-444553540000'", str_pageIE);
			Assert.DoesNotContain("application/x-shockwave-flash", str_pageIE);
		}

		[Fact]
		public void PlayerSettingsReachTheMarkup()
		{
			string str_page = m_host.Get("Settings.aspx");
			Assert.Contains("<param name='quality' value='best' />", str_page);
			Assert.Contains("<param name='scale' value='exactfit' />", str_page);
			Assert.Contains("<param name='allowscriptaccess' value='samedomain' />", str_page);
			// Enum values arrive lowercased, TopLeft arrives as "tl", and FloatingOverlay is sent
			// as "transparent".
			Assert.Contains("<param name='wmode' value='transparent' /><param name='play' value='false' /><param name='menu' value='true' /><param name='loop' value='false' /><param name='salign' value='tl' /><param name='swliveconnect' value='true' /><param name='allowFullScreen' value='true' /><param name='bgcolor' value='#FF8000' /></object>", str_page);
			// The script that lifts a floating overlay above the page.
			Assert.Contains("Movie_flash.style.zIndex = '1234'; Movie_flash.style.position = 'absolute';", str_page);
			Assert.Contains("style='border: 1px solid; '", str_page);
			Assert.Contains("class='movie'", str_page);
		}

		[Fact]
		public void SizeAndVersionComeFromTheMovieUnlessSet()
		{
			string str_page = m_host.Get("Default.aspx");
			// Default.aspx sets no size or version, so the test expects 400 by 300 and version 9,
			// all taken from the movie.
			Assert.Contains("width='400'", str_page);
			Assert.Contains("height='300'", str_page);
			Assert.Contains("ASPNetFlash_Detect('9')", str_page);

			string str_set = m_host.Get("Settings.aspx");
			Assert.Contains("width='320'", str_set);
			Assert.Contains("height='240'", str_set);
			Assert.Contains("ASPNetFlash_Detect('10.1')", str_set);
		}

		[Fact]
		public void FlashVariablesReachFlashVars()
		{
			string str_page = m_host.Get("Default.aspx");
			// "Hello & welcome" is URL-encoded (space as +, & as %26), and pairs are joined by
			// &amp; within the attribute.
			Assert.Contains("<param name='flashvars' value='greeting=Hello+%26+welcome&amp;aspnetflash_xml=", str_page);
			Assert.Contains("&amp;aspnetflash_controlID=Movie&amp;aspnetflash_controlUID=Movie&amp;' />", str_page);
		}

		[Theory]
		[InlineData("document", "<data><![CDATA[<item id='7' />]]></data>")]
		[InlineData("text", "<data><![CDATA[<item id='7' />]]></data>")]
		[InlineData("reader", "<item id='7' />")]
		public void XmlDataSourceReachesFlashVars(string str_source, string str_xml)
		{
			// UrlEncode leaves apostrophes alone, so they are turned into %27 here, as the
			// single-quoted attribute needs.
			string str_expected = "aspnetflash_xml=" + HttpUtility.UrlEncode(str_xml).Replace("'", "%27") + "&amp;aspnetflash_controlID";
			Assert.Contains(str_expected, m_host.Get("Xml.aspx?source=" + str_source));
		}

		[Fact]
		public void ActionScriptEventReachesThePage()
		{
			NameValueCollection values = new NameValueCollection();
			values["__EVENTTARGET"] = "Movie";
			// The argument splits at the delimiter into the event ID "save" and the params "a=1".
			values["__EVENTARGUMENT"] = "save<!?@DeLiMiTeR@!/>a=1";
			Assert.Contains("<p>Event ID: save, params: a=1</p>", m_host.PostBack("Default.aspx", values));

			// Reusing the collection keeps the target and the hidden fields from the first
			// postback; with no delimiter the params come back empty.
			values["__EVENTARGUMENT"] = "refresh";
			Assert.Contains("<p>Event ID: refresh, params: </p>", m_host.PostBack("Default.aspx", values));
		}

		[Fact]
		public void PostedViewStateFieldComesBackEncoded()
		{
			NameValueCollection values = new NameValueCollection();
			// The field name joins the control's UniqueID and the field with $, and the posted
			// value comes back HTML-encoded.
			values["Movie$aspnetflash_viewState"] = "a<b>'c";
			Assert.Contains("name='Movie$aspnetflash_viewState' type='hidden' value='a&lt;b&gt;&#39;c' />", m_host.PostBack("Default.aspx", values));
		}

		[Fact]
		public void DebugModeRendersTheConsoleAndTheHelp()
		{
			string str_page = m_host.Get("Xml.aspx?source=document&debug=true");
			Assert.Contains("<div id='Movie_mainObject'><div id='Movie_object'></div>", str_page);
			// The debug console asks for player 8, and the movie's own object code reaches it
			// URL-encoded as a flash variable.
			Assert.Contains("if (ASPNetFlash_Detect('8')) { ASPNetFlash_renderObjectForID('Movie_debugObject'", str_page);
			Assert.Contains("id='Movie_debugObject_flash'", str_page);
			Assert.Contains("&amp;aspnetflash_targetID=Movie&amp;aspnetflash_targetUID=Movie&amp;aspnetflash_objectCode=%3cobject+id%3d%27Movie_flash%27", str_page);
			Assert.Contains("ASPNetMedia.FlashObjects['Movie_debugObject'] = new ASPNetMedia.FlashProto('Movie_debugObject');", str_page);
			Assert.Contains("<h1>ASPNetFlash Debug Mode</h1>", str_page);
			// The help keeps the object code's line breaks and HTML-encodes it, as it does the XML
			// data.
			Assert.Contains("&lt;object\r\nid=&#39;Movie_flash&#39;", str_page);
			Assert.Contains("&lt;data&gt;&lt;![CDATA[&lt;item id=&#39;7&#39; /&gt;]]&gt;&lt;/data&gt;", str_page);
		}

		[Theory]
		[InlineData("Default.aspx")]
		[InlineData("Settings.aspx")]
		[InlineData("Xml.aspx?debug=true")]
		public void TrialWatermarkIsOnEveryPage(string str_path)
		{
			string str_page = m_host.Get(str_path);
			// The border colour frames the movie in every mode, debug included.
			Assert.Contains("<div style='display: inline-block; border: 1px solid #0002C0;'>", str_page);
			Assert.Contains("<a href='http://www.mediacontrol.example/Purchase_License.aspx' title='ASPNetFlash Trial'", str_page);
			Assert.Contains("<img src='/aspnetflash_logo_FlashWatermark.png' alt='ASPNetFlash Trial' border='0' /> www.mediacontrol.example Trial</a>", str_page);
		}
	}
}
