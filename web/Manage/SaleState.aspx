<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SaleState" %>
<%@ Register TagPrefix="dcwc" Namespace="Dundas.Charting.WebControl" Assembly="DundasWebChart" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>销售统计</title></head>
<body>
<form id="Form1" runat="server">
<p>今日订单数 <asp:Label id="lblOrderCount" runat="server" /> 今日销售额 <asp:Label id="lblSellTotal" runat="server" /></p>
<asp:RadioButtonList id="rblMode" runat="server" RepeatDirection="Horizontal" AutoPostBack="true" OnSelectedIndexChanged="rblMode_SelectedIndexChanged">
<asp:ListItem Value="0" Selected="True">订单统计</asp:ListItem>
<asp:ListItem Value="1">销售额统计</asp:ListItem>
<asp:ListItem Value="2">时段统计</asp:ListItem>
</asp:RadioButtonList>
<asp:Panel id="pnlSearch" runat="server">
<asp:DropDownList id="ddlStartTimeYear" runat="server" /><asp:DropDownList id="ddlStartTimeMonth" runat="server" /><asp:DropDownList id="ddlStartTimeDay" runat="server" />
-
<asp:DropDownList id="ddlEndTimeYear" runat="server" /><asp:DropDownList id="ddlEndTimeMonth" runat="server" /><asp:DropDownList id="ddlEndTimeDay" runat="server" />
<asp:RadioButton id="rb1" runat="server" GroupName="kind" Checked="true" />
<asp:RadioButton id="rb2" runat="server" GroupName="kind" />
<asp:RadioButton id="rb3" runat="server" GroupName="kind" />
<asp:RadioButton id="rb4" runat="server" GroupName="kind" />
<asp:Button id="btnCreat" runat="server" Text="生成" OnClick="btnCreat_Click" />
<asp:Button id="btnExport" runat="server" Text="导出" OnClick="btnExport_Click" />
</asp:Panel>
<dcwc:Chart id="Chart1" runat="server" />
</form>
</body>
</html>
