<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Guest" %>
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
<asp:DataList ID="dlTopNav" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlLeftNav" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<% BindReviews(10); %>
<asp:DataList ID="dlGuest" runat="server"><ItemTemplate><b><%# Eval("UserName") %></b> <%# Eval("AddTime") %><br /><%# Eval("Body") %><br /><%# Eval("Reply") %></ItemTemplate></asp:DataList>
<asp:HyperLink ID="hplPrev" runat="server">&lt;</asp:HyperLink>
<asp:Label ID="lbPage" runat="server" />
<asp:HyperLink ID="hplNext" runat="server">&gt;</asp:HyperLink>
<asp:Label ID="lblPagerInfo" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
