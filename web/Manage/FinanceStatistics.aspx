<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.FinanceStatistics" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>FinanceStatistics</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>btnOutputAll</td><td><asp:Button ID="btnOutputAll" runat="server" Text="btnOutputAll" OnClick="btnOutputAll_Click" /></td></tr>
  <tr><td>rdlStatisticsType</td><td><asp:RadioButtonList ID="rdlStatisticsType" runat="server" AutoPostBack="True" RepeatDirection="Horizontal" OnSelectedIndexChanged="rdlStatisticsType_SelectedIndexChanged"><asp:ListItem Value="0" Selected="True">按供应商</asp:ListItem><asp:ListItem Value="1">按汇总</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>ddlStatus</td><td><asp:DropDownList ID="ddlStatus" runat="server"><asp:ListItem Value="9999">全部</asp:ListItem><asp:ListItem Value="2">已付款</asp:ListItem><asp:ListItem Value="4">已发货</asp:ListItem><asp:ListItem Value="6">已收货</asp:ListItem><asp:ListItem Value="7">已完成</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>ddlPeriod</td><td><asp:DropDownList ID="ddlPeriod" runat="server"><asp:ListItem Value="0">全部</asp:ListItem><asp:ListItem Value="1">本月</asp:ListItem><asp:ListItem Value="2">上月</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>txtStartTime</td><td><asp:TextBox ID="txtStartTime" runat="server" /></td></tr>
  <tr><td>txtEndTime</td><td><asp:TextBox ID="txtEndTime" runat="server" /></td></tr>
  <tr><td>txtIssue</td><td><asp:TextBox ID="txtIssue" runat="server" /></td></tr>
  <tr><td>pnlSupName</td><td><asp:Panel ID="pnlSupName" runat="server">
</asp:Panel></td></tr>
  <tr><td>txtSupName</td><td><asp:TextBox ID="txtSupName" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" /></td></tr>
  <tr><td>btnReset</td><td><asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" /></td></tr>
  <tr><td>dlFinanceStatistics0</td><td><asp:DataList ID="dlFinanceStatistics0" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></ItemTemplate>
</asp:DataList></td></tr>
  <tr><td>dlFinanceStatistics1</td><td><asp:DataList ID="dlFinanceStatistics1" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) : string.Join(" | ", System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, ((System.Data.IDataRecord)Container.DataItem).FieldCount), i => Convert.ToString(((System.Data.IDataRecord)Container.DataItem)[i]))) %></ItemTemplate>
</asp:DataList></td></tr>
  <tr><td>plPage</td><td><asp:Panel ID="plPage" runat="server">
</asp:Panel></td></tr>
  <tr><td>lblPagerInfo</td><td><asp:Label ID="lblPagerInfo" runat="server" /></td></tr>
  <tr><td>gopage</td><td><asp:TextBox ID="gopage" runat="server" /></td></tr>
  <tr><td>go</td><td><asp:Button ID="go" runat="server" Text="go" OnClick="go_Click" /></td></tr>
  <tr><td>lbPage</td><td><asp:Label ID="lbPage" runat="server" /></td></tr>
  <tr><td>plNoProduct</td><td><asp:Panel ID="plNoProduct" runat="server">
</asp:Panel></td></tr>
</table>
<p><asp:Button ID="btnOutput" runat="server" Text="导出" OnClick="btnOutput_Click" /> <asp:Button ID="btnInput" runat="server" Text="导入" OnClick="btnInput_Click" /> <asp:Button ID="btnExport0" runat="server" Text="导出0" OnClick="btnExport0_Click" /> <asp:Button ID="btnExport1" runat="server" Text="导出1" OnClick="btnExport1_Click" /></p>
</form>
</body>
</html>
