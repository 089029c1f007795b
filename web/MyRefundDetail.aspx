<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyRefundDetail" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyRefundDetail</title></head>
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
<asp:TextBox id="txtOrderNo" runat="server" />
<asp:TextBox id="txtApplicant" runat="server" />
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
<%= GetStatus(appFormDetail.IsConfirm) %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
