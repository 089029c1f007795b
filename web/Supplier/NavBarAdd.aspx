<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.NavBarAdd" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<br />txtName: <asp:TextBox ID="txtName" runat="server" />
<br />cbInside: <asp:CheckBox ID="cbInside" runat="server" />
<br />txtLink: <asp:TextBox ID="txtLink" runat="server" />
<br />ddlTarget: <asp:DropDownList ID="ddlTarget" runat="server"><asp:ListItem Value="_blank">_blank</asp:ListItem><asp:ListItem Value="_self">_self</asp:ListItem></asp:DropDownList>
<br />txtRemark: <asp:TextBox ID="txtRemark" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" />
</form>
</body>
</html>
