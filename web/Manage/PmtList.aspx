<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PmtList" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>促销规则</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>促销规则</h2>
<table>
  <tr><td>txtPromotionActivityName</td><td><asp:TextBox ID="txtPromotionActivityName" runat="server" /></td></tr>
  <tr><td>rbtnStatusNo</td><td><asp:RadioButton ID="rbtnStatusNo" runat="server" /></td></tr>
  <tr><td>rbtnStatusOff</td><td><asp:RadioButton ID="rbtnStatusOff" runat="server" /></td></tr>
  <tr><td>txtTimeBegin</td><td><asp:TextBox ID="txtTimeBegin" runat="server" /></td></tr>
  <tr><td>txtTimeEnd</td><td><asp:TextBox ID="txtTimeEnd" runat="server" /></td></tr>
  <tr><td>txtDescription</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
