<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AppFormModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AppFormModify</title>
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
  <tr><td>btnConfirm</td><td><select name="confirm"><option value="1">同意</option><option value="2">拒绝</option></select> <asp:Button ID="btnConfirm" runat="server" Text="审核" OnClick="btnConfirm_Click" /></td></tr>
  <tr><td>txtReturnConfirmRemark</td><td><asp:TextBox ID="txtReturnConfirmRemark" runat="server" /></td></tr>
  <tr><td>btnReturnConfirm</td><td><select name="status"><option value="1">已收到退货</option><option value="2">未收到</option></select> <asp:Button ID="btnReturnConfirm" runat="server" Text="确认退货" OnClick="btnReturnConfirm_Click" /></td></tr>
  <tr><td>rblPayMethod</td><td><asp:RadioButtonList ID="rblPayMethod" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">退到预存款</asp:ListItem><asp:ListItem Value="2">退到银行账户</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtRefundMoney</td><td><asp:TextBox ID="txtRefundMoney" runat="server" /></td></tr>
  <tr><td>txtDeductMoney</td><td><asp:TextBox ID="txtDeductMoney" runat="server" /></td></tr>
  <tr><td>txtRefundBankName</td><td><asp:TextBox ID="txtRefundBankName" runat="server" /></td></tr>
  <tr><td>txtRefundBankAccount</td><td><asp:TextBox ID="txtRefundBankAccount" runat="server" /></td></tr>
  <tr><td>txtRefundAccountName</td><td><asp:TextBox ID="txtRefundAccountName" runat="server" /></td></tr>
  <tr><td>txtRefundRealName</td><td><asp:TextBox ID="txtRefundRealName" runat="server" /></td></tr>
  <tr><td>txtRefundMobile</td><td><asp:TextBox ID="txtRefundMobile" runat="server" /></td></tr>
  <tr><td>txtRefundRemark</td><td><asp:TextBox ID="txtRefundRemark" runat="server" /></td></tr>
  <tr><td>txtRefundMemberID</td><td><asp:TextBox ID="txtRefundMemberID" runat="server" /></td></tr>
  <tr><td>txtRefundType</td><td><asp:TextBox ID="txtRefundType" runat="server" /></td></tr>
  <tr><td>btnRefund</td><td><asp:Button ID="btnRefund" runat="server" Text="btnRefund" OnClick="btnRefund_Click" /></td></tr>
  <tr><td>txtSendShippName</td><td><asp:TextBox ID="txtSendShippName" runat="server" /></td></tr>
  <tr><td>txtSendShippNo</td><td><asp:TextBox ID="txtSendShippNo" runat="server" /></td></tr>
  <tr><td>txtSendShipType</td><td><asp:TextBox ID="txtSendShipType" runat="server" /></td></tr>
  <tr><td>txtSendShippPrice</td><td><asp:TextBox ID="txtSendShippPrice" runat="server" /></td></tr>
  <tr><td>txtSendSenderName</td><td><asp:TextBox ID="txtSendSenderName" runat="server" /></td></tr>
  <tr><td>txtSendSenderPhone</td><td><asp:TextBox ID="txtSendSenderPhone" runat="server" /></td></tr>
  <tr><td>txtSendSenderPostalcode</td><td><asp:TextBox ID="txtSendSenderPostalcode" runat="server" /></td></tr>
  <tr><td>txtSendSenderAddress</td><td><asp:TextBox ID="txtSendSenderAddress" runat="server" /></td></tr>
  <tr><td>txtSendReceiverName</td><td><asp:TextBox ID="txtSendReceiverName" runat="server" /></td></tr>
  <tr><td>txtSendReceiverPhone</td><td><asp:TextBox ID="txtSendReceiverPhone" runat="server" /></td></tr>
  <tr><td>txtSendReceiverPostalcode</td><td><asp:TextBox ID="txtSendReceiverPostalcode" runat="server" /></td></tr>
  <tr><td>txtSendReceiverAddress</td><td><asp:TextBox ID="txtSendReceiverAddress" runat="server" /></td></tr>
  <tr><td>txtSendRemark</td><td><asp:TextBox ID="txtSendRemark" runat="server" /></td></tr>
  <tr><td>btnSend</td><td><asp:Button ID="btnSend" runat="server" Text="btnSend" OnClick="btnSend_Click" /></td></tr>
  <tr><td>txtReturnShippName</td><td><asp:TextBox ID="txtReturnShippName" runat="server" /></td></tr>
  <tr><td>txtReturnShippNo</td><td><asp:TextBox ID="txtReturnShippNo" runat="server" /></td></tr>
  <tr><td>txtReturnShipType</td><td><asp:TextBox ID="txtReturnShipType" runat="server" /></td></tr>
  <tr><td>txtReturnShippPrice</td><td><asp:TextBox ID="txtReturnShippPrice" runat="server" /></td></tr>
  <tr><td>txtReturnSenderName</td><td><asp:TextBox ID="txtReturnSenderName" runat="server" /></td></tr>
  <tr><td>txtReturnSenderPhone</td><td><asp:TextBox ID="txtReturnSenderPhone" runat="server" /></td></tr>
  <tr><td>txtReturnSenderPostalCode</td><td><asp:TextBox ID="txtReturnSenderPostalCode" runat="server" /></td></tr>
  <tr><td>txtReturnSenderAddress</td><td><asp:TextBox ID="txtReturnSenderAddress" runat="server" /></td></tr>
  <tr><td>txtReturnReceiverName</td><td><asp:TextBox ID="txtReturnReceiverName" runat="server" /></td></tr>
  <tr><td>txtReturnReceiverPhone</td><td><asp:TextBox ID="txtReturnReceiverPhone" runat="server" /></td></tr>
  <tr><td>txtReturnReceiverPostalCode</td><td><asp:TextBox ID="txtReturnReceiverPostalCode" runat="server" /></td></tr>
  <tr><td>txtReturnReceiverAddress</td><td><asp:TextBox ID="txtReturnReceiverAddress" runat="server" /></td></tr>
  <tr><td>txtReturnRemark</td><td><asp:TextBox ID="txtReturnRemark" runat="server" /></td></tr>
  <tr><td>btnReturn</td><td><asp:Button ID="btnReturn" runat="server" Text="btnReturn" OnClick="btnReturn_Click" /></td></tr>
  <tr><td>txtSendConfirmRemark</td><td><asp:TextBox ID="txtSendConfirmRemark" runat="server" /></td></tr>
  <tr><td>btnSendConfirm</td><td><asp:Button ID="btnSendConfirm" runat="server" Text="btnSendConfirm" OnClick="btnSendConfirm_Click" /></td></tr>
</table>
</form>
</body>
</html>
