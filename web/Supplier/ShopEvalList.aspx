<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ShopEvalList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />txtOrderNo: <asp:TextBox ID="txtOrderNo" runat="server" />
<br />txtStartTime: <asp:TextBox ID="txtStartTime" runat="server" />
<br />txtEndTime: <asp:TextBox ID="txtEndTime" runat="server" />
<br />ddlReply: <asp:DropDownList ID="ddlReply" runat="server"><asp:ListItem Value="9999">全部</asp:ListItem><asp:ListItem Value="0">未回复</asp:ListItem><asp:ListItem Value="1">已回复</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="重置" />
<asp:DataList ID="dlShopEval" runat="server">
  <HeaderTemplate>订单号 | 评分 | 标题 | 会员 | 时间 | 回复 | 操作</HeaderTemplate>
  <ItemTemplate><%# Eval("OrderNo") %> | <%# GetRating(Convert.ToInt32(Eval("PingFen"))) %> <%# Eval("PingFen") %> | <%# Eval("Title") %> | <%# Eval("MemberName") %> | <%# Eval("AddTime") %> | <%# Convert.ToBoolean(Eval("IsReply")) ? "已回复" : "未回复" %> | <a href="ShopEvalDetailView.aspx?seid=<%# Eval("ShopEvalID") %>">查看</a></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server">
<asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" />
转到 <asp:TextBox ID="gopage" runat="server" Columns="3" /> 页 <asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
