<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.PdtAskDetailView" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<% if (DtPdtAsk != null && DtPdtAsk.Rows.Count > 0) { System.Data.DataRow a = DtPdtAsk.Rows[0]; %>
<table>
<tr><td>商品</td><td><%= HttpUtility.HtmlEncode(Convert.ToString(a["ProductName"])) %> (<%= a["ProductNo"] %>)</td></tr>
<tr><td>会员</td><td><%= HttpUtility.HtmlEncode(Convert.ToString(a["MemberName"])) %> <%= a["AddTime"] %></td></tr>
<tr><td>咨询内容</td><td><%= HttpUtility.HtmlEncode(Convert.ToString(a["Body"])) %></td></tr>
<tr><td>回复</td><td><%= HttpUtility.HtmlEncode(Convert.ToString(a["Reply"])) %></td></tr>
</table>
<% if (!Convert.ToBoolean(a["IsHide"])) { %><a href="PdtAskDetailView.aspx?type=UpdateIsHide&amp;aid=<%= a["ProductAskID"] %>" onclick="var x = new XMLHttpRequest(); x.open('GET', this.href, false); x.send(); location.reload(); return false;">隐藏</a><% } %>
<% } %>
<br />回复: <asp:TextBox ID="txtReply" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmit_Click" />
<asp:Button ID="btnReset" runat="server" Text="重置" OnClick="btnReset_Click" />
<asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" />
</form>
</body>
</html>
