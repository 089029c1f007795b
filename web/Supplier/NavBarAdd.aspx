<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.NavBarAdd" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="txtName" runat="server" />
<asp:CheckBox ID="cbInside" runat="server" />
<asp:TextBox ID="txtLink" runat="server" />
<asp:DropDownList ID="ddlTarget" runat="server" />
<asp:TextBox ID="txtRemark" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
</form>
</body>
</html>
