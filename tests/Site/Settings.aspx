<%@ Page Language="C#" %>
<%@ Register Assembly="ASPNetFlash" Namespace="ASPNetFlash" TagPrefix="aspnetflash" %>
<form runat="server"><aspnetflash:Flash ID="Movie" runat="server" MovieURL="movie.swf" PlayerVersion="10r1"
	Width="320" WidthAutoDetect="false" Height="240" HeightAutoDetect="false" Quality="Best" ScaleMode="ExactFit"
	ScaledAlignment="TopLeft" WindowMode="FloatingOverlay" AllowScriptAccess="SameDomain" LoopAtEnd="false"
	PausedAtStart="true" ShowFullMenu="true" SwLiveConnect="true" AllowFullScreen="true" BackColor="#FF8000"
	CssClass="movie" style="border: 1px solid" /></form>
