<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ModifyPay" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>ModifyPay</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:Repeater id="rptpayment" runat="server" >
<ItemTemplate>
<input type="radio" name="rbPayType" value='<%# Eval("PayTypeID") %>' /><%# Eval("PayTypeName") %>
</ItemTemplate>
</asp:Repeater>
<asp:Button id="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click"/>
<input type="text" name="Shipping" />
<input type="radio" name="rbZtd" value="" />
<%= GetAreaSelect() %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
