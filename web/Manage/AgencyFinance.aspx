<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AgencyFinance" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>代销提成</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" /> <asp:Label ID="lblTitleInfo" runat="server" /></h2>
<p>期号：<asp:DropDownList ID="ddlPeriodNum" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<asp:DataGrid ID="dgAgencyFinance" runat="server" AutoGenerateColumns="True" DataKeyField="AgencyFinanceID">
  <Columns>
    <asp:TemplateColumn HeaderText="会员">
      <ItemTemplate><%# GetMemberName(Convert.ToInt32(DataBinder.Eval(Container.DataItem, "MemberID"))) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
