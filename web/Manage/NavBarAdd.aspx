<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.NavBarAdd" %>
<%@ Register TagPrefix="uc1" TagName="commond" Src="Modules/commond.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加导航</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加导航</h2>
<table>
  <tr><td>Commond1</td><td><uc1:commond ID="Commond1" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>cbInside</td><td><asp:CheckBox ID="cbInside" runat="server" /></td></tr>
  <tr><td>txtLink</td><td><asp:TextBox ID="txtLink" runat="server" /></td></tr>
  <tr><td>ddlTarget</td><td><asp:DropDownList ID="ddlTarget" runat="server"><asp:ListItem Value="_self">本窗口</asp:ListItem><asp:ListItem Value="_blank">新窗口</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
