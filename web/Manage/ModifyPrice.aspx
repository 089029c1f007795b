<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ModifyPrice" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>批量修改价格</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" Text="批量修改价格" /></h2>
<table>
  <tr><td>分类：</td><td><asp:DropDownList ID="ddlCategory" runat="server" /></td></tr>
  <tr><td>市场价：</td><td><asp:DropDownList ID="ddlMarketModify" runat="server">
      <asp:ListItem Value="1">+</asp:ListItem><asp:ListItem Value="2">-</asp:ListItem><asp:ListItem Value="3">*</asp:ListItem><asp:ListItem Value="4">/</asp:ListItem>
    </asp:DropDownList> <asp:TextBox ID="txtMarketModify" runat="server" Text="0" /></td></tr>
  <tr><td>会员价：</td><td><asp:DropDownList ID="ddlMemberModify" runat="server">
      <asp:ListItem Value="1">+</asp:ListItem><asp:ListItem Value="2">-</asp:ListItem><asp:ListItem Value="3">*</asp:ListItem><asp:ListItem Value="4">/</asp:ListItem>
    </asp:DropDownList> <asp:TextBox ID="txtMemberModify" runat="server" Text="0" /></td></tr>
  <tr><td>备注：</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" />
  </td></tr>
</table>
</form>
</body>
</html>
