<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.MemberGroup" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>MemberGroup</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="MemberGroupID">
<Columns><asp:BoundColumn DataField="MemberGroupID" HeaderText="MemberGroupID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
<asp:ListBox ID="lb1" runat="server" />
<asp:ListBox ID="lb2" runat="server" />
<asp:Button ID="Button1" runat="server" />
<asp:Button ID="Button2" runat="server" />
<asp:DropDownList ID="ddl1" runat="server" AutoPostBack="true" />
<asp:DropDownList ID="ddl2" runat="server" AutoPostBack="true" />
</form>
</body>
</html>
