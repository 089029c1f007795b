<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ShippingPrice" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:Label ID="lblAction" runat="server" />
<br />ddlArea: <asp:DropDownList ID="ddlArea" runat="server" />
<br />ddlShipping: <asp:DropDownList ID="ddlShipping" runat="server" />
<asp:Button ID="btnSet" runat="server" Text="设置" OnClick="btnSet_Click" />
<asp:Label ID="lblInfo" runat="server" />
<input type="hidden" name="ShippingID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["ShippingID"]) %>" />
<asp:DataGrid ID="dgShippingPrice" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:TemplateColumn HeaderText="地区"><ItemTemplate><%# Eval("Name") %><input type="hidden" name="ShippingAreaID" value="<%# Eval("ShippingAreaID") %>" /><input type="hidden" name="ShippingID" value="<%# Eval("ShippingID") %>" /><input type="hidden" name="ShippingPriceID" value="<%# Eval("ShippingPriceID") %>" /><input type="hidden" name="ShippingExpression" value="<%# HttpUtility.HtmlAttributeEncode(Convert.ToString(Eval("ShippingExpression"))) %>" /></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="配送公式"><ItemTemplate><asp:TextBox ID="txtExpression" runat="server" Text='<%# Eval("ShippingExpression") %>' /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" Visible="false" />
</form>
</body>
</html>
