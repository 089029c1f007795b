<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AdvancePayment" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AdvancePayment</title>
</head>
<body>
<form id="Form1" runat="server">
<p><a href="AdvancePayment.aspx">预存款记录</a> | <a href="AdvancePaymentAdd.aspx">预存款充值/扣款</a></p>
<table>
  <tr><td>txtKeyword</td><td><asp:TextBox ID="txtKeyword" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" /></td></tr>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="True" DataKeyField="AdvancePaymentID" AllowPaging="True" PageSize="20">
  <Columns>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid></td></tr>
  <tr><td>lblPager</td><td><asp:Label ID="lblPager" runat="server" /></td></tr>
  <tr><td>controlID</td><td><input type="hidden" id="controlID" runat="server" /></td></tr>
  <tr><td>txtPage</td><td><asp:TextBox ID="txtPage" runat="server" /></td></tr>
  <tr><td>btnJump</td><td><asp:Button ID="btnJump" runat="server" Text="btnJump" OnClick="btnJump_Click" /></td></tr>
</table>
</form>
</body>
</html>
