<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Catalogue" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>电子目录</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" Text="电子目录索取" /></h2>
<p><a href="CatalogueVersion.aspx?action=Manage">目录版本</a> | <a href="CatalogueVersion.aspx?action=Add">添加目录版本</a></p>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="CatalogueID" AllowPaging="True" PageSize="20">
  <Columns>
    <asp:BoundColumn DataField="CatalogueID" HeaderText="ID" />
    <asp:BoundColumn DataField="VersionName" HeaderText="目录版本" />
    <asp:BoundColumn DataField="ReceiverName" HeaderText="收件人" />
    <asp:BoundColumn DataField="Address" HeaderText="地址" />
    <asp:BoundColumn DataField="Mobile" HeaderText="手机" />
    <asp:BoundColumn DataField="AddTime" HeaderText="时间" />
    <asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# GetStatus(Eval("Status").ToString()) %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="catalogue_detail.aspx?CatalogueID=<%# Eval("CatalogueID") %>">处理</a></ItemTemplate></asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
