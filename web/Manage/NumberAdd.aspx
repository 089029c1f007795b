<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.NumberAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加期号</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" /></h2>
<table>
  <tr><td>期号：</td><td><asp:TextBox ID="txtNumber" runat="server" /></td></tr>
  <tr><td>开始时间：</td><td><input type="text" name="defaultstarttime" value="<%= DateTime.Now.ToString("yyyy-MM-dd HH:mm") %>" /></td></tr>
  <tr><td>结束时间：</td><td><input type="text" name="defaultendtime" value="<%= DateTime.Now.AddDays(7).ToString("yyyy-MM-dd HH:mm") %>" /></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" />
  </td></tr>
</table>
</form>
</body>
</html>
