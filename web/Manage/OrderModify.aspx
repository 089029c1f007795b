<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>OrderModify</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>rptOrderOpLog</td><td><asp:Repeater ID="rptOrderOpLog" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>Label1</td><td><asp:Label ID="Label1" runat="server" /></td></tr>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>rptOrderItems</td><td><asp:Repeater ID="rptOrderItems" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptGiftItems</td><td><asp:Repeater ID="rptGiftItems" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>Label2</td><td><asp:Label ID="Label2" runat="server" /></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>rptReceivePay</td><td><asp:Repeater ID="rptReceivePay" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptRefund</td><td><asp:Repeater ID="rptRefund" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptShippingGoods</td><td><asp:Repeater ID="rptShippingGoods" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptReturnGoods</td><td><asp:Repeater ID="rptReturnGoods" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>rptReview</td><td><asp:Repeater ID="rptReview" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>ddlExpress</td><td><asp:DropDownList ID="ddlExpress" runat="server" /></td></tr>
  <tr><td>txtTransNum</td><td><asp:TextBox ID="txtTransNum" runat="server" /></td></tr>
  <tr><td>rptSendProduct</td><td><asp:Repeater ID="rptSendProduct" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>btnSend</td><td><asp:Button ID="btnSend" runat="server" Text="btnSend" OnClick="btnSend_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
  <tr><td>btnConfirm</td><td><asp:Button ID="btnConfirm" runat="server" Text="btnConfirm" OnClick="btnConfirm_Click" /></td></tr>
  <tr><td>txtPaid</td><td><asp:TextBox ID="txtPaid" runat="server" /></td></tr>
  <tr><td>ddlRefundPayment</td><td><asp:DropDownList ID="ddlRefundPayment" runat="server" /></td></tr>
  <tr><td>btnRefund</td><td><asp:Button ID="btnRefund" runat="server" Text="btnRefund" OnClick="btnRefund_Click" /></td></tr>
  <tr><td>txtNeedPay</td><td><asp:TextBox ID="txtNeedPay" runat="server" /></td></tr>
  <tr><td>ddlReceivePayment</td><td><asp:DropDownList ID="ddlReceivePayment" runat="server" /></td></tr>
  <tr><td>btnReceive</td><td><asp:Button ID="btnReceive" runat="server" Text="btnReceive" OnClick="btnReceive_Click" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>ddlShipping</td><td><asp:DropDownList ID="ddlShipping" runat="server" /></td></tr>
  <tr><td>ddlOnlinePayment</td><td><asp:DropDownList ID="ddlOnlinePayment" runat="server" /></td></tr>
  <tr><td>ddlZtds</td><td><asp:DropDownList ID="ddlZtds" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
