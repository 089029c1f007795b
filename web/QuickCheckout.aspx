<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.QuickCheckout" %>
<html>
<head><title>QuickCheckout</title></head>
<body>
<form id="form1" method="post" runat="server">
<asp:DropDownList id="ddlTopAreas" runat="server" />
<asp:DropDownList id="ddlSubAreas" runat="server" />
<asp:TextBox id="txtRAddress" runat="server" />
<asp:TextBox id="txtRName" runat="server" />
<asp:TextBox id="txtREmail" runat="server" />
<asp:TextBox id="txtRPhone" runat="server" />
<asp:TextBox id="txtRPostalcode" runat="server" />
<asp:CheckBox id="cbxSame" runat="server" />
<asp:TextBox id="txtBAddress" runat="server" />
<asp:TextBox id="txtBName" runat="server" />
<asp:TextBox id="txtBEmail" runat="server" />
<asp:TextBox id="txtBPhone" runat="server" />
<asp:TextBox id="txtBPostalcode" runat="server" />
<asp:RadioButtonList id="rblShipping" runat="server" />
<asp:RadioButtonList id="rblPayment" runat="server" />
<asp:TextBox id="txtRemark" runat="server" />
<asp:Button id="btnSave" runat="server" Text="btnSave" />
</form>
</body>
</html>
