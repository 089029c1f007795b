<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AgentPayAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AgentPayAdd</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>txtDateFrom</td><td><asp:TextBox ID="txtDateFrom" runat="server" /></td></tr>
  <tr><td>txtDateTo</td><td><asp:TextBox ID="txtDateTo" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" /></td></tr>
  <tr><td>dgAgentFinance</td><td><asp:DataGrid ID="dgAgentFinance" runat="server" AutoGenerateColumns="True" OnPageIndexChanged="dgAgentFinance_PageIndexChanged"><Columns><asp:TemplateColumn><ItemTemplate><input type="checkbox" name="chkItem" value="<%# Eval("AgentID") %>" /></ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>ddlIssue</td><td><asp:DropDownList ID="ddlIssue" runat="server" /></td></tr>
  <tr><td>txtAgentName</td><td><asp:TextBox ID="txtAgentName" runat="server" /></td></tr>
  <tr><td>Button1</td><td><asp:Button ID="Button1" runat="server" Text="Button1" /></td></tr>
  <tr><td>dgAgentPay</td><td><asp:DataGrid ID="dgAgentPay" runat="server" AutoGenerateColumns="True" OnPageIndexChanged="dgAgentPay_PageIndexChanged" /></td></tr>
  <tr><td>txtFinance</td><td><asp:TextBox ID="txtFinance" runat="server" /></td></tr>
</table>
<p><asp:Button ID="btnView" runat="server" Text="查看" OnClick="btnView_Click" /></p>
</form>
</body>
</html>
