<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.GiftInfo" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<asp:DataList ID="dlGift" runat="server"><ItemTemplate>
<%# Eval("GiftName") %>
<asp:TextBox ID="txtID" runat="server" ReadOnly="true" Text='<%# Eval("GiftID") %>' />
<asp:TextBox ID="txtIntegral" runat="server" ReadOnly="true" Text='<%# Eval("Integral") %>' />
</ItemTemplate></asp:DataList>
<%= GetMemberScore() %> / <%= GetTotal() %>
<asp:TextBox ID="txtReceiverName" runat="server" />
<asp:TextBox ID="txtReceiverPhone" runat="server" />
<asp:TextBox ID="txtReceiverAddress" runat="server" />
<asp:TextBox ID="txtReceiverPostalcode" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="OK" OnClick="btnSave_Click" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
