<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyRefund" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyRefund</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:DataGrid id="dgList" runat="server"><Columns><asp:HyperLinkColumn DataNavigateUrlField="ANo" DataNavigateUrlFormatString="MyRefundDetail.aspx?ano={0}" DataTextField="ANo" /></Columns></asp:DataGrid>
<asp:TextBox id="txtOrderNo" runat="server" />
<asp:TextBox id="txtApplicant" runat="server" />
<asp:RadioButtonList id="rblRefundType" runat="server"><asp:ListItem Value="1">退到预存款</asp:ListItem><asp:ListItem Value="2">退到银行账户</asp:ListItem></asp:RadioButtonList>
<asp:TextBox id="txtBankName" runat="server" />
<asp:TextBox id="txtBankAccount" runat="server" />
<asp:TextBox id="txtBankAccount2" runat="server" />
<asp:TextBox id="txtAccountName" runat="server" />
<asp:TextBox id="txtReason" runat="server" />
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click"/>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
