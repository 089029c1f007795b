<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Software" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>软件列表</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>软件列表</h2>
<p><a href="SoftwareAdd.aspx">添加软件</a> | <a href="SoftwareCategory.aspx?Action=Manage">软件分类</a></p>
<p>关键字：<asp:TextBox ID="txtKeyword" runat="server" /> <asp:DropDownList ID="ddlCategory" runat="server" />
每页：<asp:TextBox ID="txtPageSize" runat="server" Width="40" /> <asp:Button ID="btnSearch" runat="server" Text="搜索" /></p>
<asp:DataGrid ID="dgSoftwareList" runat="server" AutoGenerateColumns="False" DataKeyField="SoftID" AllowPaging="True" PageSize="20" PagerStyle-Mode="NumericPages">
  <Columns>
    <asp:TemplateColumn>
      <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
      <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="SoftID" HeaderText="ID" />
    <asp:BoundColumn DataField="SoftName" HeaderText="软件名称" />
    <asp:BoundColumn DataField="SoftVer" HeaderText="版本" />
    <asp:BoundColumn DataField="CategoryName" HeaderText="分类" />
    <asp:BoundColumn DataField="AllHits" HeaderText="下载" />
    <asp:BoundColumn DataField="SoftTime" HeaderText="更新时间" />
    <asp:HyperLinkColumn Text="修改" DataNavigateUrlField="SoftID" DataNavigateUrlFormatString="SoftwareAdd.aspx?SoftID={0}" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
<p><asp:Button ID="btnDelete" runat="server" Text="删除所选" />
<asp:Label ID="lblPager" runat="server" /> 转到第<asp:TextBox ID="txtPage" runat="server" Width="30" />页 <asp:Button ID="btnJump" runat="server" Text="跳转" /></p>
<input type="hidden" id="controlID" runat="server" />
</form>
</body>
</html>
