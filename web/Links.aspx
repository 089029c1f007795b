<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Links" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<% BindLink(); %>
<asp:DataList ID="dlList" runat="server" RepeatColumns="4"><ItemTemplate><%# GetItem(Eval("Url").ToString(), Eval("Logo").ToString(), Eval("Name").ToString(), Eval("Remark").ToString()) %></ItemTemplate></asp:DataList>
<a href="/<%= ShopFolder %>LinkAdd.aspx">+</a>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
