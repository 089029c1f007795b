<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Storage" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>库存列表</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" Text="入库记录" /></h2>
<p><a href="StorageAdd_Excel.aspx">导入入库</a> | <a href="StorageCheck.aspx">盘点列表</a></p>
<input type="hidden" id="controlID" runat="server" />
<p><asp:DropDownList ID="ddlSearchType" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddlSearchType_SelectedIndexChanged">
    <asp:ListItem Value="1">全部</asp:ListItem>
    <asp:ListItem Value="2">今日入库</asp:ListItem>
    <asp:ListItem Value="3">指定编号</asp:ListItem>
    <asp:ListItem Value="4">入库时间范围</asp:ListItem>
  </asp:DropDownList>
  <asp:TextBox ID="txtKeyword" runat="server" />
  <asp:TextBox ID="txtStorageFrom" runat="server" /><asp:Label ID="lblTo" runat="server" Text=" 至 " /><asp:TextBox ID="txtStorageTo" runat="server" />
  <asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<asp:DataGrid ID="dgStorageList" runat="server" AutoGenerateColumns="False" DataKeyField="StorageID" PageSize="20">
  <Columns>
    <asp:TemplateColumn>
      <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
      <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="StorageID" HeaderText="ID" />
    <asp:BoundColumn DataField="ProductNo" HeaderText="商品编号" />
    <asp:TemplateColumn HeaderText="货品">
      <ItemTemplate><%# GetGoodsName(Eval("GoodsID").ToString()) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="Specs" HeaderText="规格" />
    <asp:BoundColumn DataField="Amount" HeaderText="数量" />
    <asp:BoundColumn DataField="Leave" HeaderText="剩余" />
    <asp:TemplateColumn HeaderText="库存报警">
      <ItemTemplate><%# IsStorageAlert(Eval("ProductNo").ToString()) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="操作员">
      <ItemTemplate><%# GetAdminName(Eval("MemberID").ToString()) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="Times" HeaderText="时间" />
    <asp:BoundColumn DataField="Remark" HeaderText="备注" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
<p><asp:Button ID="btnDelete" runat="server" Text="删除选中" OnClick="btnDelete_Click" />
  <asp:HyperLink ID="hplPrev" runat="server" Text="上一页" /> <asp:Label ID="lbPage" runat="server" /> <asp:HyperLink ID="hplNext" runat="server" Text="下一页" />
  共<asp:Label ID="lblTotalPage" runat="server" /> 当前第<asp:Label ID="lblCurrentPage" runat="server" />页
  转到 <asp:TextBox ID="txtGOPage" runat="server" Columns="3" /> <asp:Button ID="btnGo" runat="server" Text="Go" OnClick="btnGo_Click" /></p>
</form>
</body>
</html>
