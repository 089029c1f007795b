<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.NewPMPDetails" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>拍卖出价记录</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>出价记录：<%= Request.QueryString["PID"] == null ? "" : GetNewProductName(int.Parse(Request.QueryString["PID"])) %></h2>
<p><asp:TextBox ID="txtKeyword" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="查询" /></p>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="True" DataKeyField="NewBidID">
  <Columns>
    <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
