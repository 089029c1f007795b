<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.PdtAskList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />txtPid: <asp:TextBox ID="txtPid" runat="server" />
<br />txtPname: <asp:TextBox ID="txtPname" runat="server" />
<br />txtStartTime1: <asp:TextBox ID="txtStartTime1" runat="server" />
<br />txtEndTime1: <asp:TextBox ID="txtEndTime1" runat="server" />
<br />txtMemName: <asp:TextBox ID="txtMemName" runat="server" />
<br />ddlRepStatus: <asp:DropDownList ID="ddlRepStatus" runat="server"><asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="0">未回复</asp:ListItem><asp:ListItem Value="1">已回复</asp:ListItem></asp:DropDownList>
<br />txtStartTime2: <asp:TextBox ID="txtStartTime2" runat="server" />
<br />txtEndTime2: <asp:TextBox ID="txtEndTime2" runat="server" />
<br />ddlHideStatus: <asp:DropDownList ID="ddlHideStatus" runat="server"><asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="0">显示</asp:ListItem><asp:ListItem Value="1">隐藏</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="重置" />
<asp:DataList ID="dlPdtAsk" runat="server">
  <HeaderTemplate>商品 | 会员 | 咨询内容 | 咨询时间 | 回复 | 隐藏 | 操作</HeaderTemplate>
  <ItemTemplate><%# Eval("ProductName") %> | <%# Eval("MemberName") %> | <%# Eval("Body") %> | <%# Eval("AddTime") %> | <%# Convert.ToString(Eval("Status")) == "1" ? "已回复" : "未回复" %> | <%# Convert.ToBoolean(Eval("IsHide")) ? "是" : "否" %> | <a href="PdtAskDetailView.aspx?aid=<%# Eval("ProductAskID") %>">回复</a></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server">
<asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" />
转到 <asp:TextBox ID="gopage" runat="server" Columns="3" /> 页 <asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
