<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Checkout_SecKill" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>Checkout_SecKill</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<asp:TextBox id="txtRName" runat="server" />
<asp:TextBox id="txtRMobile" runat="server" />
<asp:TextBox id="txtRPhone" runat="server" />
<asp:TextBox id="txtRAddress" runat="server" />
<asp:TextBox id="txtREmail" runat="server" />
<asp:TextBox id="txtRPostalcode" runat="server" />
<asp:TextBox id="txt_Date" runat="server" />
<asp:TextBox id="txtRemark" runat="server" />
<asp:CheckBox id="chkInvoice" runat="server" />
<asp:RadioButton id="rbtnInvoiceTypeGeneral" runat="server" />
<asp:RadioButton id="rbtnInvoiceTypeVAT" runat="server" />
<asp:RadioButton id="rbtnInvoiceHeadPerson" runat="server" />
<asp:RadioButton id="rbtnInvoiceHeadCompany" runat="server" />
<asp:TextBox id="txtCompanyName" runat="server" />
<asp:RadioButton id="rbtnInvoiceContentDetails" runat="server" />
<asp:RadioButton id="rbtnInvoiceContentOther" runat="server" />
<asp:TextBox id="txtInvoiceContent" runat="server" />
<asp:RadioButtonList id="rblCoupons" runat="server" />
<input type="text" name="ddlTopAreas" />
<input type="text" name="ddlSubAreas" />
<input type="text" name="ddlThirdAreas" />
<input type="text" name="regionnames" />
<input type="text" name="shipAddr" />
<input type="text" name="Shipping" />
<input type="text" name="rbPayType" />
<input type="text" name="ddlDate" />
<input type="text" name="ddlShippTime" />
<input type="text" name="cbAdvPay" />
<input type="checkbox" name="isSaveAddr" value="1" />
<asp:Button id="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click"/>
<% if (dtShipping != null) { int area = MeltaRo.Common.Utils.ReqIntParams("ddlSubAreas", 0); if (area == 0) area = MeltaRo.Common.Utils.ReqIntParams("ddlTopAreas", 0); foreach (System.Data.DataRow r in dtShipping.Rows) { %><label><%= Server.HtmlEncode(r["Name"].ToString()) %> <%= GetShippingPrice(Convert.ToInt32(r["ShippingID"]), area) %></label><% } } %>
<%= CartID %>
<%= couponsCode %>
<%= scoreRate %>
<%= usedScore %>
<%= kid %>
<%= totalnumber %>
<%= totalmoney %>
<%= totalscore %>
<%= promotionprice %>
<%= totalweight %>
<% if (dtPdt != null) { %><table><% foreach (System.Data.DataRow r in dtPdt.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtAddress != null) { %><table><% foreach (System.Data.DataRow r in dtAddress.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtPayment != null) { foreach (System.Data.DataRow r in dtPayment.Rows) { %><label><%= r["PaymentID"] %> <%= Server.HtmlEncode(r["Name"].ToString()) %></label><% } } %>
<% if (dtShipping != null) { %><table><% foreach (System.Data.DataRow r in dtShipping.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtCoupon != null) { %><table><% foreach (System.Data.DataRow r in dtCoupon.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtSendCoupon != null) { %><table><% foreach (System.Data.DataRow r in dtSendCoupon.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
