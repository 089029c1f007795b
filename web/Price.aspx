<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Price" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="LoginForm" Src="Modules/LoginForm.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:LoginForm ID="LoginForm1" runat="server" />
<% BindSubCatList(); %>
<asp:DataList ID="dlSubCatList" runat="server" RepeatDirection="Horizontal"><ItemTemplate><a href='/<%# ShopFolder %>Price.aspx?CatID=<%# Eval("CategoryID") %>'><%# Eval("Name") %></a></ItemTemplate></asp:DataList>
<asp:DropDownList ID="ddlCategory" runat="server" />
<asp:Button ID="btnGo" runat="server" Text="GO" />
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><%# Eval("ProductNo") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><%# Eval("ShortDesc") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><%# GetPrice(Eval("MemberPrice").ToString(), Eval("ProductID").ToString()) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn><ItemTemplate><%# Eval("BrandName") %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:HyperLink ID="hplPrev" runat="server">&lt;</asp:HyperLink>
<asp:Label ID="lbPage" runat="server" />
<asp:HyperLink ID="hplNext" runat="server">&gt;</asp:HyperLink>
<asp:Label ID="lblTotalPage" runat="server" />
<asp:Label ID="lblCurrentPage" runat="server" />
<asp:Label ID="lblPagerInfo" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
