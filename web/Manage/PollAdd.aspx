<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PollAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加投票</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加投票</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>txtItem</td><td><asp:TextBox ID="txtItem" runat="server" TextMode="MultiLine" Rows="6" /></td></tr>
  <tr><td>ddlMultiple</td><td><asp:DropDownList ID="ddlMultiple" runat="server"><asp:ListItem Value="False">单选</asp:ListItem><asp:ListItem Value="True">多选</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>ddlinIndex</td><td><asp:DropDownList ID="ddlinIndex" runat="server"><asp:ListItem Value="True">是</asp:ListItem><asp:ListItem Value="False">否</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
