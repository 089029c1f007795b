<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SoftwareLinks" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>下载地址</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>下载地址</h2>
<asp:DataGrid ID="dgLinkList" runat="server" AutoGenerateColumns="False" DataKeyField="LinkID">
  <Columns>
    <asp:TemplateColumn HeaderText="名称">
      <ItemTemplate><asp:TextBox ID="txtLinkName" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "LinkName") %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="地址">
      <ItemTemplate><asp:TextBox ID="txtLinkUrl" runat="server" Columns="50" Text='<%# DataBinder.Eval(Container.DataItem, "LinkUrl") %>' /></ItemTemplate>
    </asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnFinish" runat="server" Text="完成" OnClick="btnFinish_Click" />
</form>
</body>
</html>
