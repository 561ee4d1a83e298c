<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register Assembly="ASPNetFlash" Namespace="ASPNetFlash" TagPrefix="aspnetflash" %>
<script runat="server">
	protected void Page_Load(object sender, EventArgs e)
	{
		Movie.FlashVariables.SetValueByName("greeting", "Hello & welcome");
		System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
		xml.LoadXml("<items><item name='first' /></items>");
		Movie.DataSource = xml;
	}

	protected void Movie_ActionScriptEvent(object sender, ASPNetFlash.ActionScriptEventArgs e)
	{
		EventOutput.Text = Server.HtmlEncode("Event ID: " + e.EventID + ", params: " + e.EventParams);
	}
</script>
<html>
<head><title>ASPNetFlash example</title></head>
<body>
	<form id="ExampleForm" runat="server">
		<aspnetflash:Flash ID="Movie" runat="server" MovieURL="movie.swf" OnActionScriptEvent="Movie_ActionScriptEvent" />
		<p><asp:Literal ID="EventOutput" runat="server" /></p>
	</form>
</body>
</html>
