<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ScoreSet" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>积分设置</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>积分设置</h2>
<table>
  <tr><td>txtPdtReviewScore</td><td><asp:TextBox ID="txtPdtReviewScore" runat="server" /></td></tr>
  <tr><td>txtDefaultScore</td><td><asp:TextBox ID="txtDefaultScore" runat="server" /></td></tr>
  <tr><td>txtCardScore</td><td><asp:TextBox ID="txtCardScore" runat="server" /></td></tr>
  <tr><td>txtScoreRate</td><td><asp:TextBox ID="txtScoreRate" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
