<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyRepairDetail" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyRepairDetail</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:Repeater id="rptAppOpLog" runat="server" >
<ItemTemplate>
<%# Eval("OpTime") %> <%# Eval("OpUserName") %> <%# Eval("Operation") %> <%# Eval("Remark") %><br />
</ItemTemplate>
</asp:Repeater>
<asp:TextBox id="txtReturnShippName" runat="server" />
<asp:TextBox id="txtReturnShippNo" runat="server" />
<asp:TextBox id="txtReturnShipType" runat="server" />
<asp:TextBox id="txtReturnShippPrice" runat="server" />
<asp:TextBox id="txtReturnSenderName" runat="server" />
<asp:TextBox id="txtReturnSenderPhone" runat="server" />
<asp:TextBox id="txtReturnSenderPostalCode" runat="server" />
<asp:TextBox id="txtReturnSenderAddress" runat="server" />
<asp:TextBox id="txtReturnReceiverName" runat="server" />
<asp:TextBox id="txtReturnReceiverPhone" runat="server" />
<asp:TextBox id="txtReturnReceiverPostalCode" runat="server" />
<asp:TextBox id="txtReturnReceiverAddress" runat="server" />
<asp:TextBox id="txtReturnRemark" runat="server" />
<asp:Button id="btnReturn" runat="server" Text="btnReturn" OnClick="btnReturn_Click"/>
<asp:TextBox id="txtSendConfirmRemark" runat="server" />
<asp:Button id="btnConfirm" runat="server" Text="btnConfirm" OnClick="btnSendConfirm_Click"/>
<asp:RadioButtonList id="rblRepaireType" runat="server" />
<asp:TextBox id="txtReason" runat="server" />
<asp:RadioButtonList id="rblRefundType" runat="server" />
<asp:TextBox id="txtBankName" runat="server" />
<asp:TextBox id="txtAccountName" runat="server" />
<asp:TextBox id="txtBankAccount" runat="server" />
<asp:TextBox id="txtReceiverAddress" runat="server" />
<asp:TextBox id="txtReceiverName" runat="server" />
<asp:TextBox id="txtMobile" runat="server" />
<asp:TextBox id="txtAddTime" runat="server" />
<asp:DataGrid id="dgAppPdt" runat="server" />
<asp:DataGrid id="dgAppShippping" runat="server" />
<asp:DataGrid id="dgAppRefund" runat="server" />
<asp:Repeater id="rptAppPdt" runat="server" >
<ItemTemplate>
<a href='product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("ProductNo") %> <%# Eval("UnitPrice", "{0:f2}") %> x <%# Eval("Quantity") %><br />
</ItemTemplate>
</asp:Repeater>
<%= GetStatus(appFormDetail.IsConfirm) %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
