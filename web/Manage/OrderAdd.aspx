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
<p>会员：<asp:TextBox ID="txtQuery" runat="server" /> <input type="button" value="查找" onclick="findMember()" /> <span id="memberInfo"></span></p>
<p>商品ID：<input type="text" id="pid" /> 规格ID：<input type="text" id="gid" /> 数量：<input type="text" id="qty" value="1" /> <input type="button" value="加入" onclick="addItem()" /></p>
<div id="cart"></div>
<p>配送方式：<span id="shippings"></span></p>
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
  <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="提交订单" OnClientClick="submitOrder(); return false;" /> <span id="result"></span></td></tr>
</table>
<script type="text/javascript" src="plainlist.js"></script>
<script type="text/javascript">
// the page's ajax actions: GetMemberInfo, AddCartItem, GetShipps, AjaxSubmit
function v(id) { return encodeURIComponent(document.getElementById(id).value); }
function findMember() {
  plainGet("OrderAdd.aspx?type=ajax&Action=GetMemberInfo&query=" + v("txtQuery"), function (t) {
    var d = eval("(" + t + ")");
    document.getElementById("mid").value = d.Exist == "true" ? d.MemberInfo.MemberID : "-1";
    document.getElementById("memberInfo").innerHTML = d.Exist == "true" ? d.MemberInfo.MemberName + " " + d.MemberInfo.GroupName : "会员不存在";
  });
}
function addItem() {
  plainGet("OrderAdd.aspx?type=ajax&Action=AddCartItem&pid=" + v("pid") + "&gid=" + v("gid") + "&qty=" + v("qty") + "&mid=" + v("mid") + "&cartID=" + v("cartID"), function (t) {
    document.getElementById("cart").innerHTML = t;
    plainGet("OrderAdd.aspx?type=ajax&Action=GetShipps&aid=0", function (j) {
      var d = eval("(" + j + ")"), h = "";
      for (var i = 0; i < d.Shippings.length; i++) h += "<input type='radio' name='Shipping' value='" + d.Shippings[i].ShippingID + "'" + (i == 0 ? " checked" : "") + " />" + d.Shippings[i].Name + " ";
      document.getElementById("shippings").innerHTML = h;
    });
  });
}
function submitOrder() {
  var f = document.getElementById("Form1"), q = "";
  for (var i = 0; i < f.elements.length; i++) {
    var e = f.elements[i];
    if (!e.name || e.name.indexOf("__") == 0 || ((e.type == "radio" || e.type == "checkbox") && !e.checked)) continue;
    q += "&" + encodeURIComponent(e.name) + "=" + encodeURIComponent(e.value);
  }
  plainGet("OrderAdd.aspx?type=ajax&Action=AjaxSubmit" + q, function (t) {
    var d = eval("(" + t + ")");
    document.getElementById("result").innerHTML = d.Flag == "0" ? "下单成功：<a href='OrderModify.aspx?OrderID=" + d.OrderID + "'>" + d.OrderNo + "</a>" : d.Msg;
  });
}
</script>
</form>
</body>
</html>
