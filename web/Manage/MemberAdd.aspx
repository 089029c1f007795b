<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.MemberAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加会员</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加会员</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtPassword</td><td><asp:TextBox ID="txtPassword" runat="server" /></td></tr>
  <tr><td>txtPassword2</td><td><asp:TextBox ID="txtPassword2" runat="server" /> <asp:CompareValidator ID="cvPassword2" runat="server" ControlToValidate="txtPassword" ControlToCompare="txtPassword2" ErrorMessage="两次输入的密码不一致" /></td></tr>
  <tr><td>txtEmail</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
  <tr><td>cbxHideEmail</td><td><asp:CheckBox ID="cbxHideEmail" runat="server" /></td></tr>
  <tr><td>txtQuestion</td><td><asp:TextBox ID="txtQuestion" runat="server" /></td></tr>
  <tr><td>txtAnswer</td><td><asp:TextBox ID="txtAnswer" runat="server" /></td></tr>
  <tr><td>txtScore</td><td><asp:TextBox ID="txtScore" runat="server" /></td></tr>
  <tr><td>txtSpending</td><td><asp:TextBox ID="txtSpending" runat="server" Text="0" /></td></tr>
  <tr><td>ddlGroup</td><td><asp:DropDownList ID="ddlGroup" runat="server"></asp:DropDownList></td></tr>
  <tr><td>ddlFrom</td><td><asp:DropDownList ID="ddlFrom" runat="server"><asp:ListItem Value="0">网站</asp:ListItem><asp:ListItem Value="1">后台</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>txtCmd</td><td><asp:TextBox ID="txtCmd" runat="server" /></td></tr>
  <tr><td>txtPhone</td><td><asp:TextBox ID="txtPhone" runat="server" /></td></tr>
  <tr><td>txtMobile</td><td><asp:TextBox ID="txtMobile" runat="server" /></td></tr>
  <tr><td>txtQQ</td><td><asp:TextBox ID="txtQQ" runat="server" /></td></tr>
  <tr><td>txtMSN</td><td><asp:TextBox ID="txtMSN" runat="server" /></td></tr>
  <tr><td>txtRealName</td><td><asp:TextBox ID="txtRealName" runat="server" /></td></tr>
  <tr><td>rblSex</td><td><asp:RadioButtonList ID="rblSex" runat="server"><asp:ListItem Value="1">男</asp:ListItem><asp:ListItem Selected="True" Value="0">女</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtBirthday</td><td><asp:TextBox ID="txtBirthday" runat="server" /></td></tr>
  <tr><td>ddlTopAreas</td><td><asp:DropDownList ID="ddlTopAreas" runat="server"></asp:DropDownList></td></tr>
  <tr><td>ddlSubAreas</td><td><asp:DropDownList ID="ddlSubAreas" runat="server"></asp:DropDownList></td></tr>
  <tr><td>ddlThirdAreas</td><td><asp:DropDownList ID="ddlThirdAreas" runat="server"></asp:DropDownList></td></tr>
  <tr><td>hideAddressIDs</td><td><input type="hidden" id="hideAddressIDs" runat="server" /></td></tr>
  <tr><td>txtAddress</td><td><asp:TextBox ID="txtAddress" runat="server" /></td></tr>
  <tr><td>txtPostCode</td><td><asp:TextBox ID="txtPostCode" runat="server" /></td></tr>
  <tr><td>rblStatus</td><td><asp:RadioButtonList ID="rblStatus" runat="server"><asp:ListItem Selected="True" Value="1">显示</asp:ListItem><asp:ListItem Value="0">隐藏</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" CausesValidation="False" /></td></tr>
  <tr><td>rbMode</td><td><input type="text" name="rbMode" /></td></tr>
  <tr><td>rbModeS</td><td><input type="text" name="rbModeS" /></td></tr>
  <tr><td>txtChangeScore</td><td><input type="text" name="txtChangeScore" /></td></tr>
  <tr><td>txtChangeSpending</td><td><input type="text" name="txtChangeSpending" /></td></tr>
</table>
</form>
</body>
</html>
