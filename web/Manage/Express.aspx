<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Express" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Express</title>
</head>
<body>
<form id="Form" runat="server">
<p><a href="Express.aspx?Action=Manage">配送公司列表</a> | <a href="Express.aspx?Action=Add">添加配送公司</a></p>
<table>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>dgExpress</td><td><asp:DataGrid ID="dgExpress" runat="server" AutoGenerateColumns="False" DataKeyField="ExpressID">
  <Columns>
    <asp:BoundColumn DataField="ExpressID" HeaderText="ID" />
    <asp:BoundColumn DataField="ExpressName" HeaderText="名称" />
    <asp:BoundColumn DataField="Tel" HeaderText="电话" />
    <asp:BoundColumn DataField="QueryUrl" HeaderText="查询网址" />
    <asp:BoundColumn DataField="Sort" HeaderText="排序" />
    <asp:TemplateColumn HeaderText="操作"><ItemTemplate><%# CreateLink(Convert.ToBoolean(Eval("IsUseful")), Convert.ToInt32(Eval("ExpressID"))) %>
      <a href="Express.aspx?Action=Modify&amp;eid=<%# Eval("ExpressID") %>">修改</a>
      <a href="Express.aspx?Action=Delete&amp;eid=<%# Eval("ExpressID") %>" onclick="return confirm('删除？')">删除</a></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtTel</td><td><asp:TextBox ID="txtTel" runat="server" /></td></tr>
  <tr><td>txtQueryUrl</td><td><asp:TextBox ID="txtQueryUrl" runat="server" /></td></tr>
  <tr><td>txtSort</td><td><asp:TextBox ID="txtSort" runat="server" /></td></tr>
  <tr><td>btnSubmit</td><td><asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmint_Click" /> <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" CausesValidation="False" /></td></tr>
  <tr><td>hideUseful</td><td><asp:HiddenField ID="hideUseful" runat="server" Value="False" /></td></tr>
</table>
</form>
</body>
</html>
