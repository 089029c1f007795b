<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ExpressList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<a href="ExpressAdd.aspx?action=add">添加物流公司</a>
<asp:DataList ID="dlExpress" runat="server">
  <HeaderTemplate>物流公司 | 电话 | 查询网址 | 排序 | 常用 | 操作</HeaderTemplate>
  <ItemTemplate><%# Eval("ExpressName") %> | <%# Eval("Tel") %> | <%# Eval("QueryUrl") %> | <%# Eval("Sort") %> | <%# CreateLink(Convert.ToBoolean(Eval("IsUseful")), Convert.ToInt32(Eval("ExpressID"))) %> | <a href="ExpressAdd.aspx?action=mod&amp;eid=<%# Eval("ExpressID") %>">修改</a> <a href="ExpressAdd.aspx?action=del&amp;eid=<%# Eval("ExpressID") %>" onclick="return confirm('确定删除？')">删除</a></ItemTemplate>
</asp:DataList>
</form>
</body>
</html>
