<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ProductList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
商品编号 <asp:TextBox ID="txtPdtID" runat="server" />
名称 <asp:TextBox ID="txtPdtName" runat="server" />
品牌 <asp:TextBox ID="txtBrand" runat="server" />
分类 <asp:DropDownList ID="ddlSubCategory" runat="server" />
上架 <asp:DropDownList ID="ddlStatus" runat="server"><asp:ListItem Value="9999">全部</asp:ListItem><asp:ListItem Value="1">上架</asp:ListItem><asp:ListItem Value="0">下架</asp:ListItem></asp:DropDownList>
审核 <asp:DropDownList ID="ddlVerify" runat="server"><asp:ListItem Value="9999">全部</asp:ListItem><asp:ListItem Value="0">未审核</asp:ListItem><asp:ListItem Value="1">已审核</asp:ListItem><asp:ListItem Value="2">未通过</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="重置" OnClientClick="location.href='ProductList.aspx';return false;" />
<asp:DataList ID="dlProducts" runat="server">
  <HeaderTemplate>编号 | 名称 | 价格 | 库存 | 销量 | 上架 | 审核 | 操作</HeaderTemplate>
  <ItemTemplate><%# Eval("ProductNo") %> | <%# Eval("ProductName") %> | <%# Eval("MemberPrice", "{0:0.00}") %> | <%# Eval("Storage") %> | <%# Eval("SaleNum") %> | <%# Eval("IsForSale") %> | <%# Eval("Status") %> | <a href="store_product_add2.aspx?pid=<%# Eval("ProductID") %>">编辑</a> <a href="ProductList.aspx?action=del&amp;pid=<%# Eval("ProductID") %>" onclick="return confirm('确定删除？')">删除</a></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server">
<asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" />
转到 <asp:TextBox ID="gopage" runat="server" Columns="3" /> 页 <asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
