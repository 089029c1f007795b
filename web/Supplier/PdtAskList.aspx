<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.PdtAskList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:TextBox ID="txtPid" runat="server" />
<asp:TextBox ID="txtPname" runat="server" />
<asp:TextBox ID="txtStartTime1" runat="server" />
<asp:TextBox ID="txtEndTime1" runat="server" />
<asp:TextBox ID="txtMemName" runat="server" />
<asp:DropDownList ID="ddlRepStatus" runat="server" />
<asp:TextBox ID="txtStartTime2" runat="server" />
<asp:TextBox ID="txtEndTime2" runat="server" />
<asp:DropDownList ID="ddlHideStatus" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="btnReset" />
<asp:DataList ID="dlPdtAsk" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Label ID="lblPagerInfo" runat="server" />
<asp:TextBox ID="gopage" runat="server" />
<asp:Button ID="go" runat="server" Text="go" OnClick="go_Click" />
<asp:Label ID="lbPage" runat="server" />
<asp:Panel ID="plNoProduct" runat="server" Visible="false"></asp:Panel>
</form>
</body>
</html>
