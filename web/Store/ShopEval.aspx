<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.ShopEval" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="StoreNavBar" Src="Modules/StoreNavBar.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%= supplierDetail.SupplierName %></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<h1><%= supplierDetail.SupplierName %></h1>
<uc:StoreNavBar ID="StoreNavBar1" runat="server" />
<form id="form1" runat="server">
<h3>店铺评价</h3>
<% if (dt != null && dt.Rows.Count > 0) { %><div class="evalstat">好评 <%= dt.Rows[0]["GoodNum"] %> (<%= dt.Rows[0]["GoodPercent"] %>%) | 中评 <%= dt.Rows[0]["MiddleNum"] %> (<%= dt.Rows[0]["MiddlePercent"] %>%) | 差评 <%= dt.Rows[0]["BadNum"] %> (<%= dt.Rows[0]["BadPercent"] %>%) | 共 <%= dt.Rows[0]["Total"] %> 条</div><% } %>
<asp:Label ID="lblTopPage" runat="server" />
<asp:DropDownList ID="ddlSort" runat="server" onchange="var q = location.search.replace(/[?&amp;](sort|page|vote)=[^&amp;]*/gi, ''); location.href = 'ShopEval.aspx' + (q ? q + '&amp;' : '?') + 'sort=' + this.value;"><asp:ListItem Value="0">全部评价</asp:ListItem><asp:ListItem Value="1">好评</asp:ListItem><asp:ListItem Value="2">中评</asp:ListItem><asp:ListItem Value="3">差评</asp:ListItem></asp:DropDownList>
<asp:Repeater ID="rptShopEval" runat="server">
  <ItemTemplate><div class="eval"><b><%# Eval("MemberName") %></b> <%# Eval("AddTime") %> 评分：<%# Eval("PingFen") %><br /><%# Eval("Title") %><br /><%# Eval("Body") %>
    <asp:Repeater ID="rptReply" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("relation") %>'>
      <ItemTemplate><div class="reply">商家回复：<%# Eval("Body") %> <%# Eval("ReplyTime") %></div></ItemTemplate>
    </asp:Repeater>
    <a href="ShopEval.aspx?sid=<%# Eval("SupplierID") %>&amp;vote=1,<%# Eval("SupplierID") %>,<%# Eval("ShopEvalID") %>">有用(<%# Eval("YesNum") %>)</a> <a href="ShopEval.aspx?sid=<%# Eval("SupplierID") %>&amp;vote=0,<%# Eval("SupplierID") %>,<%# Eval("ShopEvalID") %>">没用(<%# Eval("NotNum") %>)</a></div></ItemTemplate>
</asp:Repeater>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /></asp:Panel>
</form>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</body>
</html>
