<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyComplaint" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyComplaint</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<% if (detail != null) { %><div class="complaint"><h3><%= Server.HtmlEncode(detail.Title) %></h3><p><%= Server.HtmlEncode(detail.Body) %></p><p>回复：<%= Server.HtmlEncode(detail.Reply) %></p></div><% } %>
<asp:DropDownList id="ddlCategory" runat="server" />
<asp:TextBox id="txtOrderNo" runat="server" />
<asp:TextBox id="txtTitle" runat="server" />
<asp:TextBox id="txtBody" runat="server" />
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click"/>
<asp:DataGrid id="dgList" runat="server" DataKeyField="ComplaintID">
<Columns>
<asp:ButtonColumn CommandName="Delete" Text="Delete" />
</Columns>
</asp:DataGrid>
<asp:DataGrid id="dgList2" runat="server" DataKeyField="ComplaintID">
<Columns>
<asp:ButtonColumn CommandName="Delete" Text="Delete" />
</Columns>
</asp:DataGrid>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
