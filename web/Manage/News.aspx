<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.News" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>新闻管理</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>新闻管理</h2>
<p>分类：<asp:DropDownList ID="ddlCategory" runat="server" /> 关键字：<asp:TextBox ID="txtKeyword" runat="server" />
每页：<asp:TextBox ID="txtPageSize" runat="server" Width="40" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<asp:DataGrid ID="dgNewsList" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="20" DataKeyField="ArticleID" OnPreRender="dgNewsList_PreRender">
  <PagerStyle Visible="False" />
  <Columns>
    <asp:TemplateColumn>
      <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
      <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="ArticleID" HeaderText="ID" />
    <asp:BoundColumn DataField="Title" HeaderText="标题" />
    <asp:BoundColumn DataField="CategoryName" HeaderText="分类" />
    <asp:BoundColumn DataField="AddTime" HeaderText="添加时间" />
    <asp:TemplateColumn HeaderText="修改">
      <ItemTemplate><a href="NewsAdd.aspx?NewsID=<%# DataBinder.Eval(Container.DataItem, "ArticleID") %>">修改</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
  </Columns>
</asp:DataGrid>
<p><asp:Label ID="lblPager" runat="server" /> <input type="hidden" id="controlID" runat="server" />
转到第 <asp:TextBox ID="txtPage" runat="server" Width="40" /> 页 <asp:Button ID="btnJump" runat="server" Text="跳转" OnClick="btnJump_Click" /></p>
<p><asp:Button ID="btnDelete" runat="server" Text="删除所选" OnClick="btnDelete_Click" /></p>
</form>
</body>
</html>
