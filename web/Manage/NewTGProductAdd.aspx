<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.NewTGProductAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加团购商品</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" /></h2>
<table>
  <tr><td>名称：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>编号：</td><td><asp:TextBox ID="txtNo" runat="server" /></td></tr>
  <tr><td>团购价：</td><td><asp:TextBox ID="txtLowPrice" runat="server" /></td></tr>
  <tr><td>成团人数：</td><td><asp:TextBox ID="txtPeopleSum" runat="server" /></td></tr>
  <tr><td>幅度：</td><td><asp:TextBox ID="txtRange" runat="server" /></td></tr>
  <tr><td>期号：</td><td><asp:DropDownList ID="ddlNewNumber" runat="server" /></td></tr>
  <tr><td>开始时间：</td><td><asp:TextBox ID="txtDateFrom" runat="server" /></td></tr>
  <tr><td>结束时间：</td><td><asp:TextBox ID="txtDateTo" runat="server" /></td></tr>
  <tr><td>图片：</td><td><input type="file" id="File1" runat="server" /></td></tr>
  <tr><td>会员组：</td><td><asp:CheckBoxList ID="chkListMemberGroup" runat="server" RepeatDirection="Horizontal" /></td></tr>
  <tr><td>说明：</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" />
  </td></tr>
</table>
</form>
</body>
</html>
