<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Modules.Header" %>
<div class="header">
<a href="default.aspx">商家中心</a>
<% if (CurrentSupplier != null) { %> | <%= CurrentSupplier.Username %> (<%= CurrentSupplier.RealName %>) | <a href="../Logout.aspx?ReturnUrl=SupplierLogin.aspx">退出</a><% } else { %> | <a href="../SupplierLogin.aspx">登录</a><% } %>
| <a href="../">网站首页</a>
</div>
