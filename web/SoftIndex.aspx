<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.SoftIndex" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="DownCatNav" Src="Modules/DownCatNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="DownHotList" Src="Modules/DownHotList.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>下载中心</title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:DownCatNav ID="DownCatNav1" runat="server" />
<% BindTopList(); %>
<asp:DataList ID="dlTopList" runat="server" DataKeyField="CategoryID"><ItemTemplate>
<h3><a href='SoftList.aspx?CatID=<%# Eval("CategoryID") %>'><%# Eval("CategoryName") %></a></h3>
<asp:Repeater ID="rptChild" runat="server"><ItemTemplate><a href='SoftList.aspx?CatID=<%# Eval("CategoryID") %>'><%# Eval("SoftName") %> <%# Eval("SoftVer") %></a><br /></ItemTemplate></asp:Repeater>
</ItemTemplate></asp:DataList>
<uc:DownHotList ID="DownHotList1" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
