<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Compare" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftNavTop2Level" Src="Modules/LeftNavTop2Level.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:LeftNavTop2Level ID="LeftNavTop2Level1" runat="server" />
<asp:Repeater ID="rptCompare" runat="server"><ItemTemplate>
<div class="compare_item" data-base='<%# Server.HtmlEncode(Eval("PBaseInfo").ToString()) %>'><%# Eval("PProperties") %></div>
</ItemTemplate></asp:Repeater>
<asp:DataList ID="dlSubCatList" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:HyperLink ID="hplPrev" runat="server" /><asp:Label ID="lbPage" runat="server" /><asp:HyperLink ID="hplNext" runat="server" />
<asp:Label ID="lblTotalPage" runat="server" /><asp:Label ID="lblPagerInfo" runat="server" /><asp:Label ID="lblCurrentPage" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
