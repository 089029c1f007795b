<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Member" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Member</title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="txtKeyword" runat="server" />
<asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="0">全部</asp:ListItem><asp:ListItem Value="Name">会员名</asp:ListItem><asp:ListItem Value="Realname">真实姓名</asp:ListItem><asp:ListItem Value="Email">Email</asp:ListItem><asp:ListItem Value="QQ">QQ</asp:ListItem><asp:ListItem Value="MSN">MSN</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnSearch" runat="server" />
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="MemberID">
<Columns><asp:BoundColumn DataField="MemberID" HeaderText="MemberID" /><asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="deleteCheckbox" runat="server" /></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
<asp:DropDownList ID="ddlGroup" runat="server" />
<input type="hidden" id="funcID" runat="server" />
<asp:LinkButton ID="ChangeMemberStatus" runat="server" />
<asp:Label ID="lblPager" runat="server" />
<asp:TextBox ID="txtPage" runat="server" />
<asp:Button ID="btnJump" runat="server" />
<input type="hidden" id="controlID" runat="server" />
<asp:Button ID="btnDelete" runat="server" />
</form>
</body>
</html>
