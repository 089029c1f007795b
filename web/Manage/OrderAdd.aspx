<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加订单</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>后台下单</h2>
<input type="hidden" id="cartID" name="cartID" value="<%= cartID %>" />
<input type="hidden" id="mid" name="mid" value="-1" />
<p>会员：<asp:TextBox ID="txtQuery" runat="server" /></p>
<div id="cart"></div>
<table>
  <tr><td>收货人：</td><td><asp:TextBox ID="txtRName" runat="server" /></td></tr>
  <tr><td>地址：</td><td><asp:TextBox ID="txtRAddress" runat="server" /></td></tr>
  <tr><td>邮编：</td><td><asp:TextBox ID="txtRPostalcode" runat="server" /></td></tr>
  <tr><td>电话：</td><td><asp:TextBox ID="txtRPhone" runat="server" /></td></tr>
  <tr><td>手机：</td><td><asp:TextBox ID="txtRMobile" runat="server" /></td></tr>
  <tr><td>邮箱：</td><td><asp:TextBox ID="txtREmail" runat="server" /></td></tr>
  <tr><td>送货时间：</td><td><select name="ddlDate"><option value="0">任意日期</option><option value="1">仅工作日</option><option value="2">仅休息日</option><option value="3">指定日期</option></select>
    <asp:TextBox ID="txt_Date" runat="server" /></td></tr>
  <tr><td>支付方式：</td><td>
    <asp:Repeater ID="rptpayment" runat="server">
      <ItemTemplate><input type="radio" name="rbPayType" value="<%# DataBinder.Eval(Container.DataItem, "PayTypeID") %>" /><%# DataBinder.Eval(Container.DataItem, "PayTypeName") %></ItemTemplate>
    </asp:Repeater></td></tr>
  <tr><td>发票：</td><td><asp:CheckBox ID="chkInvoice" runat="server" Text="需要发票" />
    <asp:RadioButton ID="rbtnInvoiceTypeGeneral" runat="server" GroupName="InvoiceType" Text="普通发票" Checked="True" />
    <asp:RadioButton ID="rbtnInvoiceTypeVAT" runat="server" GroupName="InvoiceType" Text="增值税发票" /><br />
    <asp:RadioButton ID="rbtnInvoiceHeadPerson" runat="server" GroupName="InvoiceHead" Text="个人" Checked="True" />
    <asp:RadioButton ID="rbtnInvoiceHeadCompany" runat="server" GroupName="InvoiceHead" Text="单位" />
    <asp:TextBox ID="txtCompanyName" runat="server" /><br />
    <asp:RadioButton ID="rbtnInvoiceContentDetails" runat="server" GroupName="InvoiceContent" Text="明细" Checked="True" />
    <asp:RadioButton ID="rbtnInvoiceContentOther" runat="server" GroupName="InvoiceContent" Text="其它" />
    <asp:TextBox ID="txtInvoiceContent" runat="server" /></td></tr>
  <tr><td>备注：</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="提交订单" OnClientClick="return false;" /></td></tr>
</table>
</form>
</body>
</html>
