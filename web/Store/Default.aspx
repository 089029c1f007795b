<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.Default" %>
<%@ Register TagPrefix="uc" TagName="StoreNavBar" Src="Modules/StoreNavBar.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%= supplierDetail.SupplierName %></title></head>
<body>
<div class="header"><a href="../">网站首页</a></div>
<h1><%= supplierDetail.SupplierName %></h1>
<div class="topad"><%= supplierDetail.TopAD %></div>
<uc:StoreNavBar ID="StoreNavBar1" runat="server" />
<div class="flash"><% if (dtFlashAD != null) foreach (System.Data.DataRow a in dtFlashAD.Rows) { %><a href="<%= HttpUtility.HtmlAttributeEncode(Convert.ToString(a["Link"])) %>"><img src="../Upload/flashAD/<%= HttpUtility.HtmlAttributeEncode(Convert.ToString(a["Img"])) %>" alt="<%= HttpUtility.HtmlAttributeEncode(Convert.ToString(a["Title"])) %>" /></a> <% } %></div>
<form id="form1" runat="server">
<div class="search">店内搜索 <asp:TextBox ID="txtkey" runat="server" /> <asp:DropDownList ID="ddlTopCategory" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btnSearch_Click" /></div>
<div class="category">
<% if (dtCategory != null) foreach (System.Data.DataRow r in dtCategory.Rows) { %><a href="Default.aspx?sid=<%= supplierDetail.SupplierID %>&amp;act=list&amp;cid=<%= r["cid"] %>"><%= HttpUtility.HtmlEncode(Convert.ToString(r["cname"])) %></a> <% } %>
</div>
<% if (Request.QueryString["act"] == "list") { BindProduct("dlProducts", 20); %>
<div class="position"><%= GetCurrentPosition() %></div>
<div class="sort"><%= GetSortMode() %></div>
<% } %>
<asp:DataList ID="dlProducts" runat="server" RepeatColumns="4">
  <ItemTemplate><a href="../Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("ProductName") %></a><br /><%# Eval("MemberPrice", "{0:0.00}") %></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关商品</asp:Panel>
<% if (Request.QueryString["act"] != "list") { %>
<h3>热销商品</h3>
<asp:Repeater ID="rptHotPdt" runat="server">
  <ItemTemplate><a href="../Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:0.00}") %><br /></ItemTemplate>
</asp:Repeater>
<h3>新品</h3>
<asp:Repeater ID="rptNewPdt" runat="server">
  <ItemTemplate><a href="../Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:0.00}") %><br /></ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="rptFloor" runat="server">
  <ItemTemplate><h3><%# Eval("FloorName") %></h3>
    <asp:Repeater ID="rptFloorPdt" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("relation") %>'>
      <ItemTemplate><a href="../Show.aspx?PID=<%# Eval("ProductID") %>"><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:0.00}") %><br /></ItemTemplate>
    </asp:Repeater>
  </ItemTemplate>
</asp:Repeater>
<% } %>
</form>
</body>
</html>
