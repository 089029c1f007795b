<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ChangePW" %>
<%@ Register TagPrefix="uc1" TagName="commond" Src="Modules/commond.ascx" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改密码</title>
</head>
<body>
<uc1:commond ID="Commond1" runat="server" />
<form id="Form1" runat="server">
<h2>修改密码</h2>
<table>
  <tr><td>原密码：</td><td><asp:TextBox ID="txtOldPassword" runat="server" TextMode="Password" /></td></tr>
  <tr><td>新密码：</td><td><asp:TextBox ID="txtNewPassword1" runat="server" TextMode="Password" /></td></tr>
  <tr><td>确认新密码：</td><td><asp:TextBox ID="txtNewPassword2" runat="server" TextMode="Password" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
