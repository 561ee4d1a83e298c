<%@ Page Language="C#" %>
<%@ Register Assembly="ASPNetFlash" Namespace="ASPNetFlash" TagPrefix="aspnetflash" %>
<script runat="server">
	protected void Page_Load(object sender, EventArgs e)
	{
		string xml = "<data><![CDATA[<item id='7' />]]></data>";
		if (Request.QueryString["source"] == "document") {
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			document.LoadXml(xml);
			Movie.DataSource = document;
		} else if (Request.QueryString["source"] == "text") {
			Movie.DataSource = new System.IO.StringReader(xml);
		} else {
			System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml));
			reader.Read();
			reader.Read();
			Movie.DataSource = reader;
		}
		Movie.DebugMode = Request.QueryString["debug"] == "true";
	}
</script>
<form runat="server"><aspnetflash:Flash ID="Movie" runat="server" MovieURL="movie.swf" /></form>
