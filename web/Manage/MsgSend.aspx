<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.MsgSend" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>发送站内信</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>发送站内信</h2>
<table>
  <tr><td>ddlSendType</td><td><asp:DropDownList ID="ddlSendType" runat="server"><asp:ListItem Value="0">所有会员</asp:ListItem><asp:ListItem Value="1">会员组</asp:ListItem><asp:ListItem Value="2">指定会员</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>cblMemberGroup</td><td><asp:CheckBoxList ID="cblMemberGroup" runat="server"></asp:CheckBoxList></td></tr>
  <tr><td>txtMemberName</td><td><asp:TextBox ID="txtMemberName" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>btnSubmit</td><td><asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" /></td></tr>
  <tr><td>cbToSendBox</td><td><asp:CheckBox ID="cbToSendBox" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
