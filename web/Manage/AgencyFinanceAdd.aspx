<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AgencyFinanceAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>结算代销提成</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" /></h2>
<p>从 <asp:TextBox ID="txtDateFrom" runat="server" /> 到 <asp:TextBox ID="txtDateTo" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<p><%= info %></p>
<asp:DataGrid ID="dgAgencyFinance" runat="server" AutoGenerateColumns="True" Visible="False" />
<p>提成金额：<asp:TextBox ID="txtFinance" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="结算" Visible="False" OnClick="btnSave_Click" /></p>
</form>
</body>
</html>
