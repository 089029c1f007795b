<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ChuJia" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftNavTop2Level" Src="Modules/LeftNavTop2Level.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= newProduct.ProductName %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:LeftNavTop2Level ID="LeftNavTop2Level1" runat="server" />
<h1><a href="/<%= ShopFolder %>auction/product-<%= newProduct.NewProductID %>.<%= config.html %>"><%= newProduct.ProductName %></a></h1>
<div class="info"><%= newProduct.LowPrice %> <%= newProduct.Range %> <%= GetTopBidPrice() %> <%= GetRemainingTime(newProduct.DateTo.ToString()) %></div>
<asp:TextBox ID="txtBidding" runat="server" />
<asp:TextBox ID="txtRName" runat="server" />
<asp:TextBox ID="txtRTelephone" runat="server" />
<asp:TextBox ID="txtRAddress" runat="server" />
<asp:TextBox ID="txtRPostalcode" runat="server" />
<asp:Button ID="btnSure" runat="server" OnClick="btnSure_Click" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
