<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AppRefundModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AppRefundModify</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>rptAppOpLog</td><td><asp:Repeater ID="rptAppOpLog" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>rblRepaireType</td><td><asp:RadioButtonList ID="rblRepaireType" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">退货</asp:ListItem><asp:ListItem Value="2">换货</asp:ListItem><asp:ListItem Value="3">维修</asp:ListItem><asp:ListItem Value="4">退款</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtReason</td><td><asp:TextBox ID="txtReason" runat="server" /></td></tr>
  <tr><td>rblRefundType</td><td><asp:RadioButtonList ID="rblRefundType" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">退到预存款</asp:ListItem><asp:ListItem Value="2">退到银行账户</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtBankName</td><td><asp:TextBox ID="txtBankName" runat="server" /></td></tr>
  <tr><td>txtBankAccount</td><td><asp:TextBox ID="txtBankAccount" runat="server" /></td></tr>
  <tr><td>txtAccountName</td><td><asp:TextBox ID="txtAccountName" runat="server" /></td></tr>
  <tr><td>txtReceiverAddress</td><td><asp:TextBox ID="txtReceiverAddress" runat="server" /></td></tr>
  <tr><td>txtReceiverName</td><td><asp:TextBox ID="txtReceiverName" runat="server" /></td></tr>
  <tr><td>txtMobile</td><td><asp:TextBox ID="txtMobile" runat="server" /></td></tr>
  <tr><td>txtAddTime</td><td><asp:TextBox ID="txtAddTime" runat="server" /></td></tr>
  <tr><td>rptAppPdt</td><td><asp:Repeater ID="rptAppPdt" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptAppShipping</td><td><asp:Repeater ID="rptAppShipping" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptAppRefund</td><td><asp:Repeater ID="rptAppRefund" runat="server">
  <HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>txtConfirmRemark</td><td><asp:TextBox ID="txtConfirmRemark" runat="server" /></td></tr>
  <tr><td>btnConfirm</td><td><select name="confirm"><option value="1">同意</option><option value="2">拒绝</option></select> <asp:Button ID="btnConfirm" runat="server" Text="审核" OnClick="btnConfirm_Click" /><input type="hidden" name="orderno" value="<%= appFormDetail.OrderNo %>" /></td></tr>
  <tr><td>rblPayMethod</td><td><asp:RadioButtonList ID="rblPayMethod" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">退到预存款</asp:ListItem><asp:ListItem Value="2">退到银行账户</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtRefundPayBank</td><td><asp:TextBox ID="txtRefundPayBank" runat="server" /></td></tr>
  <tr><td>txtRefundPayBankAccount</td><td><asp:TextBox ID="txtRefundPayBankAccount" runat="server" /></td></tr>
  <tr><td>txtRefundPayerName</td><td><asp:TextBox ID="txtRefundPayerName" runat="server" /></td></tr>
  <tr><td>txtRefundBank</td><td><asp:TextBox ID="txtRefundBank" runat="server" /></td></tr>
  <tr><td>txtRefundBankAccount</td><td><asp:TextBox ID="txtRefundBankAccount" runat="server" /></td></tr>
  <tr><td>txtRefundAccountName</td><td><asp:TextBox ID="txtRefundAccountName" runat="server" /></td></tr>
  <tr><td>txtRefundMoney</td><td><asp:TextBox ID="txtRefundMoney" runat="server" /></td></tr>
  <tr><td>txtRefundOutTradeNo</td><td><asp:TextBox ID="txtRefundOutTradeNo" runat="server" /></td></tr>
  <tr><td>txtRefundPayTime</td><td><asp:TextBox ID="txtRefundPayTime" runat="server" /></td></tr>
  <tr><td>txtRefundRemark</td><td><asp:TextBox ID="txtRefundRemark" runat="server" /></td></tr>
  <tr><td>btnRefund</td><td><asp:Button ID="btnRefund" runat="server" Text="btnRefund" OnClick="btnRefund_Click" /></td></tr>
</table>
</form>
</body>
</html>
