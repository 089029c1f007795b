<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.NewPMProduct" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>拍卖商品</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>拍卖商品</h2>
<p><a href="NewPMProductAdd.aspx">添加拍卖商品</a> | <a href="Number.aspx">期号管理</a></p>
<p>期号：<asp:DropDownList ID="ddlNewNumber" runat="server" /> <asp:TextBox ID="txtKeyword" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" /></p>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="NewProductID">
  <Columns>
    <asp:BoundColumn DataField="NewProductID" HeaderText="ID" ReadOnly="True" />
    <asp:BoundColumn DataField="ProductName" HeaderText="商品名称" ReadOnly="True" />
    <asp:BoundColumn DataField="Number" HeaderText="期号" ReadOnly="True" />
    <asp:TemplateColumn HeaderText="起价">
      <ItemTemplate><%# DataBinder.Eval(Container.DataItem, "LowPrice", "{0:f2}") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="bidprice" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "LowPrice", "{0:f2}") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="加价幅度">
      <ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Range") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="range" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "Range") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="开始时间">
      <ItemTemplate><%# DataBinder.Eval(Container.DataItem, "DateFrom", "{0:yyyy-MM-dd HH:mm}") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="starttime" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "DateFrom", "{0:yyyy-MM-dd HH:mm}") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="结束时间">
      <ItemTemplate><%# DataBinder.Eval(Container.DataItem, "DateTo", "{0:yyyy-MM-dd HH:mm}") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="endtime" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "DateTo", "{0:yyyy-MM-dd HH:mm}") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="会员组">
      <ItemTemplate><%# BindMemberGroup(DataBinder.Eval(Container.DataItem, "MemberGroup").ToString()) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:EditCommandColumn EditText="编辑" UpdateText="更新" CancelText="取消" HeaderText="编辑" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
  </Columns>
</asp:DataGrid>
<p>可参与的会员组：<asp:CheckBoxList ID="chkListMemberGroup" runat="server" RepeatDirection="Horizontal" /></p>
</form>
</body>
</html>
