<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.PriceTest" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>PriceTest</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:DropDownList ID="ddlTopAreas" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddlSubAreas" runat="server" />
<asp:TextBox ID="txtPrice" runat="server" />
<asp:TextBox ID="txtWeight" runat="server" />
<asp:TextBox ID="txtQuantity" runat="server" />
<asp:Button ID="btnTest" runat="server" />
</form>
</body>
</html>
