<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ComplaintDetail" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>投诉详情</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>投诉详情</h2>
<table>
  <tr><td>lbMemberName</td><td><asp:Label ID="lbMemberName" runat="server" /></td></tr>
  <tr><td>lbAddTime</td><td><asp:Label ID="lbAddTime" runat="server" /></td></tr>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>lbCategory</td><td><asp:Label ID="lbCategory" runat="server" /></td></tr>
  <tr><td>lbOrderNo</td><td><asp:Label ID="lbOrderNo" runat="server" /></td></tr>
  <tr><td>lbBody</td><td><asp:Label ID="lbBody" runat="server" /></td></tr>
  <tr><td>txtReply</td><td><asp:TextBox ID="txtReply" runat="server" /></td></tr>
  <tr><td>btnSubmit</td><td><asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" /></td></tr>
  <tr><td>cbxFinish</td><td><asp:CheckBox ID="cbxFinish" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
