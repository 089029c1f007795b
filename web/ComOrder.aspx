<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ComOrder" %>
<html>
<head><title>ComOrder</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:TextBox id="txtRName" runat="server" />
<asp:TextBox id="txtRPhone" runat="server" />
<asp:TextBox id="txtRMobile" runat="server" />
<asp:TextBox id="txtRAddress" runat="server" />
<asp:TextBox id="txtRPostalcode" runat="server" />
<asp:TextBox id="txtREmail" runat="server" />
<asp:Repeater id="rptpayment" runat="server" >
<ItemTemplate>
<input type="radio" name="rbPayType" value='<%# Eval("PayTypeID") %>' /><%# Eval("PayTypeName") %>
</ItemTemplate>
</asp:Repeater>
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
<asp:Repeater id="rptShoppingCart" runat="server" >
<ItemTemplate>
<a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("ProductSpecs") %> <%# Eval("UnitPrice", "{0:f2}") %> x <%# Eval("Quantity") %><br />
</ItemTemplate>
</asp:Repeater>
<asp:Repeater id="rptGift" runat="server" >
<ItemTemplate>
<%# Eval("ProductName") %> x <%# Eval("Quantity") %> <%# Eval("GiftScore") %><br />
</ItemTemplate>
</asp:Repeater>
<asp:Button id="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click"/>
<input type="text" name="Shipping" />
<input type="checkbox" name="cbAdvPay" value="1" />
<input type="text" name="ddlDate" />
<input type="text" name="ddlShippTime" />
<input type="text" name="ddlSubAreas" />
<input type="text" name="ddlThirdAreas" />
<input type="text" name="ddlTopAreas" />
<input type="checkbox" name="isSaveAddr" value="1" />
<input type="radio" name="rbZtd" value="" />
<input type="text" name="shipAddr" />
<%= GetAddress() %>
<%= Total %>
<%= CartID %>
<%= favourable %>
<%= NewTotal %>
<%= couponsCode %>
<%= pnum %>
<%= giftNum %>
<%= totalUsedScore %>
</form>
</body>
</html>
