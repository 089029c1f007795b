<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Payment" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Payment</title>
</head>
<body>
<form id="Form1" runat="server">
<p><a href="Payment.aspx?Action=Manage">支付方式列表</a> | <a href="Payment.aspx?Action=Add">添加支付方式</a></p>
<table>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>dgPayment</td><td><asp:DataGrid ID="dgPayment" runat="server" AutoGenerateColumns="False" DataKeyField="PaymentID">
  <Columns>
    <asp:BoundColumn DataField="PaymentID" HeaderText="ID" />
    <asp:BoundColumn DataField="Name" HeaderText="名称" />
    <asp:TemplateColumn HeaderText="接口"><ItemTemplate><%# GetInterfaceName(Eval("InterfaceID").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="Sort" HeaderText="排序" />
    <asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="Payment.aspx?Action=Modify&amp;PaymentID=<%# Eval("PaymentID") %>">修改</a></ItemTemplate></asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>ltrPaymentInfo</td><td><asp:Literal ID="ltrPaymentInfo" runat="server" /></td></tr>
  <tr><td>ddlInterface</td><td><asp:DropDownList ID="ddlInterface" runat="server"><asp:ListItem Value="1">网下支付</asp:ListItem><asp:ListItem Value="2">支付宝支付(即时到账)</asp:ListItem><asp:ListItem Value="15">支付宝支付(双接口)</asp:ListItem><asp:ListItem Value="16">支付宝支付(担保支付)</asp:ListItem><asp:ListItem Value="3">网银在线支付</asp:ListItem><asp:ListItem Value="4">Paypal支付</asp:ListItem><asp:ListItem Value="5">贝宝支付</asp:ListItem><asp:ListItem Value="7">快钱支付</asp:ListItem><asp:ListItem Value="8">YeePay易宝支付</asp:ListItem><asp:ListItem Value="9">IPS易捷支付</asp:ListItem><asp:ListItem Value="10">腾讯财付通即时到帐支付</asp:ListItem><asp:ListItem Value="11">支付宝鲜花支付</asp:ListItem><asp:ListItem Value="12">腾讯财付通中介担保支付</asp:ListItem><asp:ListItem Value="13">环讯支付</asp:ListItem><asp:ListItem Value="14">银联在线支付接口</asp:ListItem><asp:ListItem Value="31">招商银行B2C在线支付</asp:ListItem><asp:ListItem Value="32">交通银行支付</asp:ListItem><asp:ListItem Value="33">中国银行上海分行支付</asp:ListItem><asp:ListItem Value="34">招商银行支付</asp:ListItem><asp:ListItem Value="35">工商银行B2C在线支付</asp:ListItem><asp:ListItem Value="36">中信银行B2C在线支付</asp:ListItem><asp:ListItem Value="37">光大银行网关支付</asp:ListItem><asp:ListItem Value="38">农行B2C支付</asp:ListItem><asp:ListItem Value="39">招行一网通无卡支付</asp:ListItem><asp:ListItem Value="40">银联在线支付</asp:ListItem><asp:ListItem Value="21">门店自提</asp:ListItem><asp:ListItem Value="22">货到付款</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>HyperLink1</td><td><asp:HyperLink ID="HyperLink1" runat="server" Text="HyperLink1" /></td></tr>
  <tr><td>pnlKeys</td><td><asp:Panel ID="pnlKeys" runat="server">
txtUserID：<asp:TextBox ID="txtUserID" runat="server" /><br />
txtPrivateKey：<asp:TextBox ID="txtPrivateKey" runat="server" /><br />
</asp:Panel></td></tr>
  <tr><td>pnlParent</td><td><asp:Panel ID="pnlParent" runat="server">
txtParentID：<asp:TextBox ID="txtParentID" runat="server" /><br />
</asp:Panel></td></tr>
  <tr><td>pnlPaypal</td><td><asp:Panel ID="pnlPaypal" runat="server">
txtEmail：<asp:TextBox ID="txtEmail" runat="server" /><br />
</asp:Panel></td></tr>
  <tr><td>pnlAliPaySettings</td><td><asp:Panel ID="pnlAliPaySettings" runat="server">
ddlAliPaySetting：<asp:DropDownList ID="ddlAliPaySetting" runat="server"><asp:ListItem Value="0">不显示</asp:ListItem><asp:ListItem Value="alipay_1.gif">alipay_1.gif</asp:ListItem><asp:ListItem Value="alipay_2.gif">alipay_2.gif</asp:ListItem></asp:DropDownList><br />
</asp:Panel></td></tr>
  <tr><td>cblSupportCoins</td><td><asp:CheckBoxList ID="cblSupportCoins" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="CNY">人民币</asp:ListItem><asp:ListItem Value="USD">美元</asp:ListItem><asp:ListItem Value="HKD">港币</asp:ListItem><asp:ListItem Value="EUR">欧元</asp:ListItem></asp:CheckBoxList></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" CausesValidation="False" /></td></tr>
  <tr><td>ddlPayType</td><td><asp:DropDownList ID="ddlPayType" runat="server"><asp:ListItem Value="1">在线支付</asp:ListItem><asp:ListItem Value="2">银行卡转账</asp:ListItem><asp:ListItem Value="3">邮局汇款</asp:ListItem><asp:ListItem Value="4">公司转账</asp:ListItem><asp:ListItem Value="5">货到付款</asp:ListItem><asp:ListItem Value="6">门店自提</asp:ListItem></asp:DropDownList></td></tr>
</table>
</form>
</body>
</html>
