<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CouponAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加优惠券</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加优惠券</h2>
<table>
  <tr><td>txtCouponName</td><td><asp:TextBox ID="txtCouponName" runat="server" /></td></tr>
  <tr><td>txtCouponPrefix</td><td><asp:TextBox ID="txtCouponPrefix" runat="server" /></td></tr>
  <tr><td>txtCouponValue</td><td><asp:TextBox ID="txtCouponValue" runat="server" /></td></tr>
  <tr><td>txtTotalNum</td><td><asp:TextBox ID="txtTotalNum" runat="server" /></td></tr>
  <tr><td>txtOrderMoneyFrom</td><td><asp:TextBox ID="txtOrderMoneyFrom" runat="server" /></td></tr>
  <tr><td>ddlSuitType</td><td><asp:DropDownList ID="ddlSuitType" runat="server"><asp:ListItem Value="0">全场</asp:ListItem><asp:ListItem Value="1">分类</asp:ListItem><asp:ListItem Value="2">品牌</asp:ListItem><asp:ListItem Value="3">商品</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>tbSuitValue</td><td><asp:TextBox ID="tbSuitValue" runat="server" /></td></tr>
  <tr><td>txtTimeBegin</td><td><asp:TextBox ID="txtTimeBegin" runat="server" /></td></tr>
  <tr><td>txtTimeEnd</td><td><asp:TextBox ID="txtTimeEnd" runat="server" /></td></tr>
  <tr><td>rbtnStatusOn</td><td><asp:RadioButton ID="rbtnStatusOn" runat="server" GroupName="Status" Checked="True" /></td></tr>
  <tr><td>rbtnStatusOff</td><td><asp:RadioButton ID="rbtnStatusOff" runat="server" GroupName="Status" /></td></tr>
  <tr><td>txtDescription</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
  <tr><td>rbtnTpyeA</td><td><asp:RadioButton ID="rbtnTpyeA" runat="server" GroupName="Type" Checked="True" /></td></tr>
  <tr><td>rbtnTpyeB</td><td><asp:RadioButton ID="rbtnTpyeB" runat="server" GroupName="Type" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
